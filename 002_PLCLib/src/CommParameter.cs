/*
 * Holds one PLC connection's settings and moves them between an INI section, a PLCComm instance
 * and a one-line summary. ReadFromFile and WriteToFile store the settings through IniFileAccess
 * under fixed key names in a caller-chosen section. GetFromObject copies settings out of a live
 * connection, and SetToObject pushes them onto an existing one. CreatePLCObject picks the PLCComm
 * subclass from Vender and Protocol, then copies the same connection fields. The constructor's
 * defaults are the same fallback values that ReadFromFile passes to each INI read.
 */
using System.Text;

namespace PLCLib {
    public class CommParameter {
        /// <summary>
        /// INI key names for each setting; ReadFromFile and WriteToFile must use the same key for a
        /// field, or saved values will not be read back.
        /// </summary>
        private const string INI_KEY_VENDER = "Vender";
        private const string INI_KEY_PROTOCOL = "Protocol";
        private const string INI_KEY_IP = "IPAddress";
        private const string INI_KEY_PORT = "Port";
        private const string INI_KEY_BIND = "BindPort";
        private const string INI_KEY_IsASCII = "Ascii";
        private const string INI_KEY_IsUDP = "UDP";
        private const string INI_KEY_TMOUT = "Timeout";
        /// <summary>
        /// Keys from here to FINSDA2 are read and written for every vendor and protocol; no branch
        /// skips them.
        /// </summary>
        private const string INI_KEY_MC_NETWORK = "MCNetwork";
        private const string INI_KEY_MC_PC_NUM = "MCPCNumber";
        private const string INI_KEY_MC_REQ_IO = "MCRequestIO";
        private const string INI_KEY_MC_REQ_STN = "MCRequestSTN";
        private const string INI_KEY_MC_CPU = "MCCPUTimer";
        private const string INI_KEY_MC_SIZE_TYPE = "MCSizeType";
        private const string INI_KEY_FINS_DNA = "FINSDNA";
        private const string INI_KEY_FINS_DA1 = "FINSDA1";
        private const string INI_KEY_FINS_DA2 = "FINSDA2";
        private const string INI_KEY_PC_CPU = "PCCPU";

        /// <summary>
        /// Vender and Protocol together decide which PLCComm subclass CreatePLCObject builds.
        /// </summary>
        public PLCComm.VenderNames Vender;
        public PLCComm.ProtocolNames Protocol;
        public int Timeout;
        public bool IsAscii;
        public bool IsUDP;
        public string IPAddress;
        public int PortNumber;
        public int BindPort;
        /// <summary>
        /// The remaining numeric fields are stored and copied as plain ints, with no range checks
        /// in this class.
        /// </summary>
        public int NetworkNumber;
        public int PCNumber;
        public int ReqUnitIONumber;
        public int ReqUnitStnNumber;
        public int CPUCheckTime;
        public int SizeType;
        public int DNA;
        public int DA1;
        public int DA2;
        public int CPUNumber;

        /// <summary>
        /// These defaults equal the fallbacks that ReadFromFile passes to GetValueInt and
        /// GetValueString.
        /// </summary>
        public CommParameter() {
            Vender = PLCComm.VenderNames.MITSUBISHI;
            Protocol = PLCComm.ProtocolNames.MC3E;
            Timeout = 3000;
            IsAscii = false;
            IsUDP = false;
            IPAddress = "192.168.1.1";
            PortNumber = 5000;
            BindPort = 0;
            NetworkNumber = 0;
            PCNumber = 255;
            ReqUnitIONumber = 1023;
            ReqUnitStnNumber = 0;
            CPUCheckTime = 8;
            SizeType = 0;
            DNA = 0;
            DA1 = 0;
            DA2 = 0;
            CPUNumber = 1;
        }

        /// <summary>
        /// Opens the INI at path and delegates to the IniFileAccess overload; sec names the section
        /// that every key is read from.
        /// </summary>
        public void ReadFromFile(string path, string sec) {
            var ini = new IniFileAccess(path);
            ReadFromFile(ini, sec);
        }

        /// <summary>
        /// Reads the vendor as a numeric code, not as the enum. Codes 1 and 3 fix the protocol,
        /// while codes 0 and 2 consult the Protocol key. Any other code falls back to the
        /// constructor's vendor and protocol pair.
        /// </summary>
        public void ReadFromFile(IniFileAccess ini, string sec) {
            int nval;

            nval = ini.GetValueInt(sec, INI_KEY_VENDER, 0);
            if (nval == 0) {
                Vender = PLCComm.VenderNames.MITSUBISHI;
                // The Protocol key only matters for vendor codes 0 and 2: a value of 0 selects
                // MC3E, and any nonzero value selects SLMP here or HiLink under code 2.
                nval = ini.GetValueInt(sec, INI_KEY_PROTOCOL, 0);
                if (nval == 0) {
                    Protocol = PLCComm.ProtocolNames.MC3E;
                } else {
                    Protocol = PLCComm.ProtocolNames.SLMP;
                }
            } else if (nval == 1) {
                Vender = PLCComm.VenderNames.OMRON;
                Protocol = PLCComm.ProtocolNames.FINS;
            } else if (nval == 2) {
                Vender = PLCComm.VenderNames.KEYENCE;
                nval = ini.GetValueInt(sec, INI_KEY_PROTOCOL, 0);
                if (nval == 0) {
                    Protocol = PLCComm.ProtocolNames.MC3E;
                } else {
                    Protocol = PLCComm.ProtocolNames.HiLink;
                }
            } else if (nval == 3) {
                Vender = PLCComm.VenderNames.YOKOGAWA;
                Protocol = PLCComm.ProtocolNames.PCLink;
            } else {
                Vender = PLCComm.VenderNames.MITSUBISHI;
                Protocol = PLCComm.ProtocolNames.MC3E;
            }
            IPAddress = ini.GetValueString(sec, INI_KEY_IP, "192.168.1.1");
            PortNumber = ini.GetValueInt(sec, INI_KEY_PORT, 5000);
            BindPort = ini.GetValueInt(sec, INI_KEY_BIND, 0);
            // Flags are stored as integers, and any nonzero value counts as true, so 2 or -1 also
            // set the flag.
            nval = ini.GetValueInt(sec, INI_KEY_IsASCII, 0);
            IsAscii = (nval != 0);
            nval = ini.GetValueInt(sec, INI_KEY_IsUDP, 0);
            IsUDP = (nval != 0);
            Timeout = ini.GetValueInt(sec, INI_KEY_TMOUT, 3000);
            NetworkNumber = ini.GetValueInt(sec, INI_KEY_MC_NETWORK, 0);
            PCNumber = ini.GetValueInt(sec, INI_KEY_MC_PC_NUM, 255);
            ReqUnitIONumber = ini.GetValueInt(sec, INI_KEY_MC_REQ_IO, 1023);
            ReqUnitStnNumber = ini.GetValueInt(sec, INI_KEY_MC_REQ_STN, 0);
            CPUCheckTime = ini.GetValueInt(sec, INI_KEY_MC_CPU, 8);
            SizeType = ini.GetValueInt(sec, INI_KEY_MC_SIZE_TYPE, 0);
            DNA = ini.GetValueInt(sec, INI_KEY_FINS_DNA, 0);
            DA1 = ini.GetValueInt(sec, INI_KEY_FINS_DA1, 0);
            DA2 = ini.GetValueInt(sec, INI_KEY_FINS_DA2, 0);
            CPUNumber = ini.GetValueInt(sec, INI_KEY_PC_CPU, 1);
        }

        /// <summary>
        /// Writes every field into section sec, then calls WriteFile once at the end.
        /// </summary>
        public void WriteToFile(string path, string sec) {
            var ini = new IniFileAccess(path);

            // Vender and Protocol are written as (int) enum casts, but ReadFromFile reads these
            // keys with its own 0–3 and 0/nonzero mapping. The enum numbering must agree with that
            // mapping for a round trip to restore the same pair.
            ini.SetValue(sec, INI_KEY_VENDER, (int)Vender);
            ini.SetValue(sec, INI_KEY_PROTOCOL, (int)Protocol);
            ini.SetValue(sec, INI_KEY_IP, IPAddress);
            ini.SetValue(sec, INI_KEY_PORT, PortNumber);
            ini.SetValue(sec, INI_KEY_BIND, BindPort);

            // Booleans are written as 1 or 0, which matches the nonzero test in ReadFromFile.
            int nval;
            if (IsAscii) nval = 1;
            else nval = 0;
            ini.SetValue(sec, INI_KEY_IsASCII, nval);

            if (IsUDP) nval = 1;
            else nval = 0;
            ini.SetValue(sec, INI_KEY_IsUDP, nval);

            ini.SetValue(sec, INI_KEY_TMOUT, Timeout);
            ini.SetValue(sec, INI_KEY_MC_NETWORK, NetworkNumber);
            ini.SetValue(sec, INI_KEY_MC_PC_NUM, PCNumber);
            ini.SetValue(sec, INI_KEY_MC_REQ_IO, ReqUnitIONumber);
            ini.SetValue(sec, INI_KEY_MC_REQ_STN, ReqUnitStnNumber);
            ini.SetValue(sec, INI_KEY_MC_CPU, CPUCheckTime);
            ini.SetValue(sec, INI_KEY_MC_SIZE_TYPE, SizeType);
            ini.SetValue(sec, INI_KEY_FINS_DNA, DNA);
            ini.SetValue(sec, INI_KEY_FINS_DA1, DA1);
            ini.SetValue(sec, INI_KEY_FINS_DA2, DA2);
            ini.SetValue(sec, INI_KEY_PC_CPU, CPUNumber);

            ini.WriteFile();
        }

        /// <summary>
        /// Snapshot of a live connection, including vendor and protocol, so that WriteToFile can
        /// then save it.
        /// </summary>
        public void GetFromObject(PLCComm plc) {
            Vender = plc.VenderName;
            Protocol = plc.ProtocolName;
            IPAddress = plc.IPAddress;
            PortNumber = plc.PortNumber;
            BindPort = plc.BindPort;
            IsAscii = plc.IsAscii;
            IsUDP = plc.IsUdp;
            Timeout = plc.Timeout;
            NetworkNumber = plc.NetworkNumber;
            PCNumber = plc.PCNumber;
            ReqUnitIONumber = plc.ReqUnitIONumber;
            ReqUnitStnNumber = plc.ReqUnitStnNumber;
            CPUCheckTime = plc.CPUCheckTime;
            SizeType = plc.SizeType;
            DNA = plc.DNA;
            DA1 = plc.DA1;
            DA2 = plc.DA2;
            CPUNumber = plc.CPUNumber;
        }

        /// <summary>
        /// Copies the connection fields onto an existing object but leaves its vendor and protocol
        /// as they are. To change either, build a new object with CreatePLCObject.
        /// </summary>
        public void SetToObject(PLCComm plc) {
            plc.IPAddress = IPAddress;
            plc.PortNumber = PortNumber;
            plc.BindPort = BindPort;
            plc.IsAscii = IsAscii;
            plc.IsUdp = IsUDP;
            plc.Timeout = Timeout;
            plc.NetworkNumber = NetworkNumber;
            plc.PCNumber = PCNumber;
            plc.ReqUnitIONumber = ReqUnitIONumber;
            plc.ReqUnitStnNumber = ReqUnitStnNumber;
            plc.CPUCheckTime = CPUCheckTime;
            plc.SizeType = SizeType;
            plc.DNA = DNA;
            plc.DA1 = DA1;
            plc.DA2 = DA2;
            plc.CPUNumber = CPUNumber;
        }

        /// <summary>
        /// The vendor picks the subclass. For two vendors, Protocol then chooses between two
        /// classes, and any protocol other than MC3E takes the second one. Unrecognised vendors
        /// fall back to PLC_Mc.
        /// </summary>
        public PLCComm CreatePLCObject() {
            PLCComm plc;

            switch (Vender) {
                case PLCComm.VenderNames.MITSUBISHI:
                    if (Protocol == PLCComm.ProtocolNames.MC3E) plc = new PLC_Mc();
                    else plc = new PLC_Slmp();
                    break;
                case PLCComm.VenderNames.OMRON:
                    plc = new PLC_Fins();
                    break;
                case PLCComm.VenderNames.KEYENCE:
                    if (Protocol == PLCComm.ProtocolNames.MC3E) plc = new PLC_McKv();
                    else plc = new PLC_HiLink();
                    break;
                case PLCComm.VenderNames.YOKOGAWA:
                    plc = new PLC_PcLink();
                    break;
                default:
                    plc = new PLC_Mc();
                    break;
            }
            // This is the same field list as SetToObject; when adding a setting, keep the two in
            // step.
            plc.IPAddress = IPAddress;
            plc.PortNumber = PortNumber;
            plc.BindPort = BindPort;
            plc.IsAscii = IsAscii;
            plc.IsUdp = IsUDP;
            plc.Timeout = Timeout;
            plc.NetworkNumber = NetworkNumber;
            plc.PCNumber = PCNumber;
            plc.ReqUnitIONumber = ReqUnitIONumber;
            plc.ReqUnitStnNumber = ReqUnitStnNumber;
            plc.CPUCheckTime = CPUCheckTime;
            plc.SizeType = SizeType;
            plc.DNA = DNA;
            plc.DA1 = DA1;
            plc.DA2 = DA2;
            plc.CPUNumber = CPUNumber;
            return plc;
        }

        /// <summary>
        /// Gives, for example, "&lt;vendor label&gt;, UDP &lt;IPAddress&gt;:5000" when IsUDP is
        /// true and PortNumber is 5000. An unknown vendor gets no label, so the text starts with
        /// the transport.
        /// </summary>
        public string GetSummary() {
            string sstr;

            switch (Vender) {
                case PLCComm.VenderNames.MITSUBISHI:
                    sstr = "三菱, ";
                    break;
                case PLCComm.VenderNames.OMRON:
                    sstr = "OMRON, ";
                    break;
                case PLCComm.VenderNames.KEYENCE:
                    sstr = "KEYENCE, ";
                    break;
                case PLCComm.VenderNames.YOKOGAWA:
                    sstr = "横河, ";
                    break;
                default:
                    sstr = "";
                    break;
            }
            if (IsUDP) sstr += "UDP ";
            else sstr += "TCP ";
            sstr += IPAddress + ":" + PortNumber.ToString();

            return sstr;
        }
    }
}
