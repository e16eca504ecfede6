/*
 * Holds the settings for one monitored PLC device value: whether and how it is drawn, which
 * connection it comes from, its data type and device name. It also holds two fields that
 * LoggingInformation.GetDeviceNames fills in at run time: the device's position in the read list
 * and the bit mask for bit devices. LoggingInformation keeps one instance for the start trigger
 * and a list for the logged values. The order of the nested DatType enum matters, because 32-bit
 * types are picked out by comparing against INT32.
 */
namespace ChartMonitor
{
    /// <summary>
    /// デバイス値変換情報クラス
    /// </summary>
    public class DeviceInformation
    {
        // 表示状態
        private bool _fView;
        // 接続先
        private int _Cnn;
        // データ型
        private DatType _Typ;
        // デバイス
        private string _Dev;
        // 表示名
        private string _Name;
        // デジタル表示
        private bool _fDig;
        // 線色
        private System.Drawing.Color _Clr;
        // インデックス
        private int _Idx;
        // マスク（ワードデバイスのビット判定用）
        private int _Mask;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public DeviceInformation()
        {
            _fView = false;
            _Cnn = 0;
            // Defaults to a bit device, whereas ReadFromFile falls back to INT16 for logged items
            // whose DataType key is missing or unknown.
            _Typ = DatType.BIT;
            _Dev = "";
            _Name = "";
            _fDig = false;
            // Lime matches the colour name ReadFromFile uses when the LineColor key is absent.
            _Clr = System.Drawing.Color.Lime;
            _Idx = 0;
            _Mask = 0;
        }

        /// <summary>
        /// 値の表示状態を取得・設定します。
        /// </summary>
        public bool IsView
        {
            get { return _fView; }
            set { _fView = value; }
        }
        /// <summary>
        /// 値の接続先を取得・設定します。 
        /// </summary>
        public int ConnectionIndex
        {
            // GetDeviceNames only puts this device in the read list built for the connection whose
            // index equals this value; ReadFromFile turns negative indices into 0.
            get { return _Cnn; }
            set { _Cnn = value; }
        }
        /// <summary>
        /// 値のデータ型を取得・設定します。 
        /// </summary>
        public DatType DataType
        {
            get { return _Typ; }
            set { _Typ = value; }
        }
        /// <summary>
        /// 値のデバイスを取得・設定します。 
        /// </summary>
        public string Device
        {
            get { return _Dev; }
            set { _Dev = value; }
        }
        /// <summary>
        /// 値の表示名を取得・設定します。 
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        /// <summary>
        /// 値の表示方法を取得・設定します。
        /// </summary>
        public bool IsDigital
        {
            get { return _fDig; }
            set { _fDig = value; }
        }
        /// <summary>
        /// 値の線色を取得・設定します。
        /// </summary>
        public System.Drawing.Color LineColor
        {
            get { return _Clr; }
            set { _Clr = value; }
        }
        /// <summary>
        /// 値のインデックスを取得・設定します。
        /// </summary>
        public int DataIndex
        {
            // GetDeviceNames sets this to the device's position in the sorted list it returns, or
            // to -1 when IndexOf finds no match; for 32-bit types it points at the first word
            // only.
            get { return _Idx; }
            set { _Idx = value; }
        }
        /// <summary>
        /// ビットデバイス値のマスクを取得・設定します。
        /// </summary>
        public int BitMask
        {
            // GetDeviceNames sets this only for BIT devices, from PLCComm.GetBitMaskData; it stays
            // 0 for word types.
            get { return _Mask; }
            set { _Mask = value; }
        }

        /// <summary>
        /// デバイス値変換情報をコピーした新しいオブジェクトを生成します。
        /// </summary>
        /// <returns>デバイス値変換情報クラスの新しいクローン</returns>
        public DeviceInformation Clone()
        {
            // The fields are strings, a Color struct, an enum and other value types, so the copy
            // shares no mutable state with the original.
            return new DeviceInformation {
                IsView  = this.IsView,
                ConnectionIndex = this.ConnectionIndex,
                DataType = this.DataType,
                Device = this.Device,
                Name = this.Name,
                IsDigital = this.IsDigital,
                LineColor = this.LineColor,
                DataIndex = this.DataIndex,
                BitMask = this.BitMask
            };
        }

        /// <summary>
        /// データ型
        /// </summary>
        public enum DatType
        {
            /// <summary>ビットデバイス（x,y,m,l,s,b,f,dx,dy）</summary>
            BIT,
            /// <summary>符号付16進数ワードデバイス（d,r,w,zr）</summary>
            INT16,
            /// <summary>符号無し16進数ワードデバイス（d,r,w,zr)</summary>
            UINT16,
            /// <summary>符号付BCDワードデバイス（d,r,w,zr)</summary>
            BCD16,
            /// <summary>符号付きダブルワードデバイス（d,zr）</summary>
            INT32,
            /// <summary>符号無しダブルワードデバイス（d,zr）</summary>
            UINT32,
            /// <summary>符号付BCDダブルワードデバイス（d,zr）</summary>
            BCD32
        }
    }
}
