/*
 * Drives a device-discovery dialog. A scan broadcasts a fixed UDP probe from a socket bound to
 * LocalIP and turns each reply into a ScanInfo in ScanInfos; ScanInfo parses the 61-byte packet
 * into name, MAC, IP, subnet and gateway. Each ScanInfo keeps a reference to its owning view
 * model, so its light and network-configuration commands bind to the same local address and report
 * through the shared StatuMessage. Every wait for a reply polls Available against the clock on the
 * calling thread. OK passes the selected device's IP to the SearchModuleViewModel, starts its
 * search and then closes the dialog by setting DialogResult.
 */
using RenveLix.Tools;
using BoxPconn;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace RenveLix.ViewModel
{
    /// <summary>
    /// Dialog view model: it holds the scan results, the selection, the chosen local address and
    /// the status text that both it and every ScanInfo write to.
    /// </summary>
    public class ScanModuleViewModel : ViewModelBase
    {
        /// <summary>
        /// Must be assigned through searchModuleViewModel before OK is used with a selection,
        /// because OKCommand dereferences it without a check.
        /// </summary>
        private SearchModuleViewModel _searchModuleViewModel;

        public ScanModuleViewModel()
        {
            ScanCommand = new RelayCommand(OnScanCommand);
            // The field initializer has already run, so this appends the CRC of the five probe
            // bytes once, and every scan sends the same array. Calling this again would append a
            // second CRC.
            ScanCommandBytes = ScanCommandBytes.Concat(CRC.GetCRC(ScanCommandBytes)).ToArray();
        }

        private bool? dialogResult;
        /// <summary>
        /// 对话框
        /// </summary>
        public bool? DialogResult
        {
            get
            {
                return dialogResult;
            }
            set
            {
                dialogResult = value;
                // OK sets this to true and Cancel sets it to false; the change notification lets a
                // binding in the view react.
                RaisePropertyChanged("DialogResult");
            }
        }


        /// <summary>
        /// Plain holder with no change notification; only OKCommand reads it.
        /// </summary>
        public SearchModuleViewModel searchModuleViewModel
        {
            get { return _searchModuleViewModel; }
            set { _searchModuleViewModel = value; }
        }

        /// <summary>
        /// Scans clear and refill this same instance rather than replacing it, so the view only
        /// sees the collection's own add and clear events; the setter raises nothing.
        /// </summary>
        private ObservableCollection<ScanInfo> scanInfos = new ObservableCollection<ScanInfo>();
        /// <summary>
        /// 扫描到的设备列表
        /// </summary>
        public ObservableCollection<ScanInfo> ScanInfos
        {
            get
            {
                return scanInfos;
            }
            set
            {
                scanInfos = value;
            }
        }

        public RelayCommand ScanCommand { get; set; }

        /// <summary>
        /// Each read of the getter builds a new RelayCommand around the same logic.
        /// </summary>
        public RelayCommand OKCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // With no selection the dialog stays open and only the status text changes.
                    if (SelectScanInfoItem != null)
                    {
                        // DeviceIP and SelectInterface are set before OnSearchCommand runs, so the
                        // search uses the chosen device over Ethernet.
                        _searchModuleViewModel.DeviceIP = this.SelectScanInfoItem.IPString;
                        _searchModuleViewModel.SelectInterface = AIOStringInfo.Ethernet;
                        _searchModuleViewModel.OnSearchCommand();

                        this.DialogResult = true;
                    }
                    else
                    {
                        StatuMessage = AIOStringInfo.PleaseSelectModule;
                    }
                });
            }
        }

        public RelayCommand CancelCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    this.DialogResult=false;
                });
            }
         
        }

        private ScanInfo selectScanInfoItem;
        /// <summary>
        /// 当前选择的扫描信息
        /// </summary>
        public ScanInfo SelectScanInfoItem
        {
            get
            {
                return selectScanInfoItem;
            }
            set
            {
                selectScanInfoItem = value;
                RaisePropertyChanged("SelectScanInfoItem");
            }
        }

        /// <summary>
        /// Address of the local card to send from. It is read again by each ScanInfo command, so
        /// changing it after a scan affects later light and configuration commands.
        /// </summary>
        private string localIP = "0.0.0.0";
        /// <summary>
        /// 当前IP
        /// </summary>
        public string LocalIP
        {
            get
            {
                return localIP;
            }
            set
            {
                localIP = value;
                RaisePropertyChanged("LocalIP");
            }
        }

        private string statuMessage;
        /// <summary>
        /// 当前界面方法运行状态
        /// </summary>
        public string StatuMessage
        {
            get
            {
                return statuMessage;
            }
            set
            {
                statuMessage = value;
                RaisePropertyChanged("StatuMessage");
            }
        }

        private UdpClient _client;
        /// <summary>
        /// Receive(ref _endpoint) overwrites this with the replying device's address, which is why
        /// each send below rebuilds it from the configured broadcast address.
        /// </summary>
        private IPEndPoint _endpoint = new IPEndPoint(IPAddress.Parse(GloableConfigManager.Instance.BroadcastAddress), AIODevice.UdpPort);
        private byte[] ScanCommandBytes = { 5, 0, 7, 0, 0 };
        private void OnScanCommand()
        {
            // Rebuilt so this scan broadcasts again instead of sending to whichever device
            // answered last time.
            _endpoint = new IPEndPoint(IPAddress.Parse(GloableConfigManager.Instance.BroadcastAddress), AIODevice.UdpPort);
            try
            {
                // An early return here still passes through the finally block below.
                if (LocalIP == null)
                {
                    StatuMessage = AIOStringInfo.SelectCard;
                    return;
                }

                StatuMessage = AIOStringInfo.DoIt;
                // Port 0 lets the system pick a free port; binding to LocalIP decides which
                // network card the broadcast leaves from. Receive is only called after Available
                // reports data, so this timeout is a backstop.
                _client = new UdpClient(new IPEndPoint(IPAddress.Parse(localIP), 0));
                _client.Client.ReceiveTimeout = 3000;//3秒

                // Old results are cleared before sending, so the list only ever shows replies to
                // this probe.
                if (ScanInfos != null)
                {
                    ScanInfos.Clear();
                }
                _client.Send(ScanCommandBytes, ScanCommandBytes.Length, _endpoint);

                //刷新列表
                DateTime dt = DateTime.Now;
                TimeSpan ts = DateTime.Now - dt;//阻塞初始第一时间TS
                // Spins for up to 1500 ms waiting for the first reply. If nothing arrives, data
                // stays null, the loop below is skipped and ScanNoDevice is shown.
                while (ts.TotalMilliseconds < 1500 && _client.Available == 0)
                {
                    ts = DateTime.Now - dt;
                }
                int count = 0;
                byte[] data = null;
                if (_client.Available > 0)
                {
                    data = _client.Receive(ref _endpoint);
                }
                // After each packet the wait restarts with a 500 ms window, so the scan ends at
                // the first gap longer than that. For example, with replies at 200, 300 and 1000
                // ms, the first two are collected, the window after 300 closes at 800, and the
                // 1000 ms reply is never read.
                while (data != null)
                {
                    try
                    {
                        // The Datas setter throws on a wrong length or CRC before Add runs, so a
                        // bad packet is never listed. The catch then stops the scan, keeps the
                        // devices already added and shows the exception instead of a count.
                        ScanInfo s1 = new ScanInfo(this);
                        s1.Datas = data;
                        ScanInfos.Add(s1);
                        count++;
                        data = null;
                        dt = DateTime.Now;
                        ts = DateTime.Now - dt;//后续数据包的阻塞TS
                        while (ts.TotalMilliseconds < 500 && _client.Available == 0)
                        {
                            ts = DateTime.Now - dt;
                        }
                        if (_client.Available > 0)
                        {
                            data = _client.Receive(ref _endpoint);
                        }
                    }
                    catch (Exception ex)
                    {
                        StatuMessage = ex.ToString();
                        return;
                    }
                }

                // The count is passed into the ScanFinish format string, so finding three devices
                // shows that string with 3 filled in.
                if (count != 0)
                    StatuMessage = String.Format(AIOStringInfo.ScanFinish, count);
                else
                    StatuMessage = AIOStringInfo.ScanNoDevice;
            }
            catch (Exception ex)
            {
                StatuMessage = ex.ToString();
            }
            finally
            {
                // Runs on every exit path, including the early return and the inner catch's
                // return.
                _client?.Close();
            }
        }
    }

    /// <summary>
    /// One discovered device. It holds its network settings as byte arrays with matching display
    /// strings and offers two per-device commands, light and network configuration, that talk to it
    /// by broadcast.
    /// </summary>
    public class ScanInfo
    {
        string mACString;
        string deviceName;
        string iPString;
        string getwayString;
        string subnetString;
        byte[] mAC;
        byte[] iP;
        byte[] getway;
        byte[] subnet;

        public RelayCommand LightCommand { get; set; }
        public RelayCommand ConfigNetCommand { get; set; }

        public ScanInfo(ScanModuleViewModel scanModuleViewModel)
        {
            LightCommand = new RelayCommand(OnLightCommand);
            ConfigNetCommand = new RelayCommand(OnConfigNetCommand);
            // The owner supplies LocalIP for binding and receives every status message.
            _scanModuleViewModel = scanModuleViewModel;
        }

        // Each command binds its own socket and closes it when done.
        private UdpClient _client;
        /// <summary>
        /// Replaced inside each command for the same reason as the scan endpoint: Receive
        /// overwrites it with the sender.
        /// </summary>
        private IPEndPoint _endpoint = new IPEndPoint(IPAddress.Parse(GloableConfigManager.Instance.BroadcastAddress), AIODevice.UdpPort);
        /// <summary>
        /// Each outgoing command is its header followed by the MAC and a CRC. The expected light
        /// and reset replies are their header, then the MAC, then two zero bytes, then a CRC, which
        /// the reply must match byte for byte.
        /// </summary>
        private byte[] LightCommandBytesHeard = { 11, 0, 9, 6, 0 };
        private byte[] LightCommandBytes = new byte[0];
        private byte[] LightCommandResBytesHeard = { 17, 0, 0, 0, 0, 0, 9, 8, 0 };
        private byte[] LightCommandResBytes = new byte[0];
        private byte[] ConfigNettCommandBytesHeard = { 23, 0, 8, 18, 0 };
        private byte[] ConfigNettCommandBytes = new byte[0];
        /// <summary>
        /// Nine bytes, so the configuration reply prefix built from it (header, six MAC bytes and
        /// two zeros) is 17 bytes, which matches the slice taken from the 21-byte reply.
        /// </summary>
        private byte[] ConfigNetCommandResBytesHeard = { 19, 0, 0, 0, 0, 0, 8, 10, 0 };
        private byte[] ConfigNetCommandResBytes = new byte[0];
        private byte[] ResetCommandBytesHeard = { 11, 0, 10, 6, 0 };
        private byte[] ResetCommandBytes = new byte[0];
        private byte[] ResetCommandResBytesHeard = { 17, 0, 0, 0, 0, 0, 10, 8, 0 };
        private byte[] ResetCommandResBytes = new byte[0];
        private void OnLightCommand()
        {
            try
            {
                _scanModuleViewModel.StatuMessage = AIOStringInfo.DoIt;
                // These arrays are fields reused across invocations, so each is emptied first;
                // without that, Concat would append onto the previous command.
                LightCommandBytes = new byte[0];
                //组装命令
                LightCommandBytes = LightCommandBytes.Concat(LightCommandBytesHeard).ToArray();
                LightCommandBytes = LightCommandBytes.Concat(mAC).ToArray();
                // The CRC covers the header and MAC that precede it.
                LightCommandBytes = LightCommandBytes.Concat(CRC.GetCRC(LightCommandBytes)).ToArray();

                LightCommandResBytes = new byte[0];
                LightCommandResBytes = LightCommandResBytes.Concat(LightCommandResBytesHeard).ToArray();
                LightCommandResBytes = LightCommandResBytes.Concat(mAC).ToArray();
                LightCommandResBytes = LightCommandResBytes.Concat(new byte[] { 0, 0 }).ToArray();
                LightCommandResBytes = LightCommandResBytes.Concat(CRC.GetCRC(LightCommandResBytes)).ToArray();
                // A null or unparsable LocalIP makes Parse throw here, and the catch reports it.
                _client = new UdpClient(new IPEndPoint(IPAddress.Parse(_scanModuleViewModel.LocalIP), 0));
                _endpoint = new IPEndPoint(IPAddress.Parse(GloableConfigManager.Instance.BroadcastAddress), AIODevice.UdpPort);
                _client.Send(LightCommandBytes, LightCommandBytes.Length, _endpoint);
                var dt = DateTime.Now;
                var ts = DateTime.Now - dt;
                // Same polling wait as the scan, with a single 1500 ms window; on timeout,
                // response stays empty.
                while (ts.TotalMilliseconds < 1500 && _client.Available == 0)
                {
                    ts = DateTime.Now - dt;
                }
                byte[] response = new byte[0];
                if (_client.Available > 0)
                {
                    response = _client.Receive(ref _endpoint);
                }
                // An exact match with the expected reply means success. Otherwise the length picks
                // the message: under 6 bytes (including a timeout) gives a bare failure; 6 to 16
                // bytes shows bytes 4–5 as the error code; 17 or more shows bytes 5–6 as the error
                // code and bytes 15–16 as the execution state.
                if (BytesToolsHelper.ByteEquals(LightCommandResBytes, response))
                {
                    _scanModuleViewModel.StatuMessage = AIOStringInfo.LightSuccess;
                }
                else if (response.Length < 6)
                {
                    _scanModuleViewModel.StatuMessage = AIOStringInfo.LightFail;
                }
                else if (6 <= response.Length && response.Length < 17)
                {
                    _scanModuleViewModel.StatuMessage = AIOStringInfo.LightFail + AIOStringInfo.ErrCode
                        + response[4].ToString("X2") + response[5].ToString("X2");
                }
                else
                {
                    _scanModuleViewModel.StatuMessage = AIOStringInfo.LightFail + " " + AIOStringInfo.ErrCode
                        + response[5].ToString("X2") + response[6].ToString("X2") + " " + AIOStringInfo.ExecutionState
                        + response[15].ToString("X2") + response[16].ToString("X2");
                }
            }
            catch (Exception ex)
            {
                _scanModuleViewModel.StatuMessage = ex.ToString();
            }
            finally
            {
                _client?.Close();
            }
        }

        private void OnConfigNetCommand()
        {
            try
            {
                _scanModuleViewModel.StatuMessage = AIOStringInfo.DoIt;
                ConfigNettCommandBytes = new byte[0];
                //组装命令
                ConfigNettCommandBytes = ConfigNettCommandBytes.Concat(ConfigNettCommandBytesHeard).ToArray();
                // The field order is MAC, IP, subnet, gateway. The values come from the byte
                // properties, which reflect any successful edit made through the string setters.
                ConfigNettCommandBytes = ConfigNettCommandBytes.Concat(mAC).ToArray();
                ConfigNettCommandBytes = ConfigNettCommandBytes.Concat(IP).ToArray();
                ConfigNettCommandBytes = ConfigNettCommandBytes.Concat(Subnet).ToArray();
                ConfigNettCommandBytes = ConfigNettCommandBytes.Concat(Getway).ToArray();
                ConfigNettCommandBytes = ConfigNettCommandBytes.Concat(CRC.GetCRC(ConfigNettCommandBytes)).ToArray();

                // Unlike the light reply, no CRC is appended here; this prefix is compared only
                // with the first 17 bytes of the reply.
                ConfigNetCommandResBytes = new byte[0];
                ConfigNetCommandResBytes = ConfigNetCommandResBytes.Concat(ConfigNetCommandResBytesHeard).ToArray();
                ConfigNetCommandResBytes = ConfigNetCommandResBytes.Concat(mAC).ToArray();
                ConfigNetCommandResBytes = ConfigNetCommandResBytes.Concat(new byte[] { 0, 0 }).ToArray();

                // The reset command and its expected reply are prepared up front, so they are
                // ready if the configuration reply calls for a restart.
                ResetCommandBytes = new byte[0];
                ResetCommandBytes = BytesToolsHelper.MyContat(ResetCommandBytes, ResetCommandBytesHeard);
                ResetCommandBytes = BytesToolsHelper.MyContat(ResetCommandBytes, mAC);
                ResetCommandBytes = BytesToolsHelper.MyContat(ResetCommandBytes, CRC.GetCRC(ResetCommandBytes));

                ResetCommandResBytes = new byte[0];
                ResetCommandResBytes = BytesToolsHelper.MyContat(ResetCommandResBytes, ResetCommandResBytesHeard);
                ResetCommandResBytes = BytesToolsHelper.MyContat(ResetCommandResBytes, mAC);
                ResetCommandResBytes = BytesToolsHelper.MyContat(ResetCommandResBytes, new byte[] { 0, 0 });
                ResetCommandResBytes = BytesToolsHelper.MyContat(ResetCommandResBytes, CRC.GetCRC(ResetCommandResBytes));
                _client = new UdpClient(new IPEndPoint(IPAddress.Parse(_scanModuleViewModel.LocalIP), 0));
                _endpoint = new IPEndPoint(IPAddress.Parse(GloableConfigManager.Instance.BroadcastAddress), AIODevice.UdpPort);
                _client.Send(ConfigNettCommandBytes, ConfigNettCommandBytes.Length, _endpoint);
                var dt = DateTime.Now;
                var ts = DateTime.Now - dt;
                while (ts.TotalMilliseconds < 1500 && _client.Available == 0)
                {
                    ts = DateTime.Now - dt;
                }
                byte[] response = new byte[0];
                if (_client.Available > 0)
                {
                    response = _client.Receive(ref _endpoint);
                }

                // Only a 21-byte reply is checked against the prefix; its bytes 17 and 18 are
                // tested separately, and bytes 19–20 are not compared.
                if (response.Length == 21)
                {
                    // The non-short-circuit & and | evaluate every operand, which is safe because
                    // the length is known to be 21. A matching prefix with either byte 17 or byte
                    // 18 non-zero shows success and then triggers the reset step.
                    if (BytesToolsHelper.ByteEquals(BytesToolsHelper.MyByteTakeSpecial(response, 0, 17), ConfigNetCommandResBytes) & (response[17] != 0 | response[18] != 0))
                    {
                        _scanModuleViewModel.StatuMessage = AIOStringInfo.ConfigNetSuccess;
                        // Rebuilt because the Receive above replaced it with the device's address;
                        // the reset goes out by broadcast like the other commands.
                        _endpoint = new IPEndPoint(IPAddress.Parse(GloableConfigManager.Instance.BroadcastAddress), AIODevice.UdpPort);
                        _client.Send(ResetCommandBytes, ResetCommandBytes.Length, _endpoint);
                        dt = DateTime.Now;
                        // Zeroed because ts still holds the first wait's elapsed time. If that
                        // time were already 1500 ms or more, the loop would be skipped and no
                        // reset reply would be awaited.
                        ts = new TimeSpan();
                        while (ts.TotalMilliseconds < 1500 && _client.Available == 0)
                        {
                            ts = DateTime.Now - dt;
                        }
                        response = new byte[0];
                        if (_client.Available > 0)
                        {
                            response = _client.Receive(ref _endpoint);
                        }
                        // The reset reply is judged like the light reply: an exact match repeats
                        // the success text, and otherwise the same length bands report
                        // RestartFailure with the code bytes.
                        if (BytesToolsHelper.ByteEquals(response, ResetCommandResBytes))
                        {
                            _scanModuleViewModel.StatuMessage = AIOStringInfo.ConfigNetSuccess;
                        }
                        else if (response.Length < 6)
                        {
                            _scanModuleViewModel.StatuMessage = AIOStringInfo.RestartFailure;
                        }
                        else if (6 <= response.Length && response.Length < 17)
                        {
                            _scanModuleViewModel.StatuMessage = AIOStringInfo.RestartFailure + AIOStringInfo.ErrCode
                                                                + response[4].ToString("X2") + response[5].ToString("X2");
                        }
                        else
                        {
                            _scanModuleViewModel.StatuMessage = AIOStringInfo.RestartFailure + " " + AIOStringInfo.ErrCode
                                                                + response[5].ToString("X2") + response[6].ToString("X2") + " " + AIOStringInfo.ExecutionState
                                                                + response[15].ToString("X2") + response[16].ToString("X2");
                        }
                    }
                    else if (BytesToolsHelper.ByteEquals(BytesToolsHelper.MyByteTakeSpecial(response, 0, 17), ConfigNetCommandResBytes) & (response[17] == 0 & response[18] != 0))
                    {
                        _scanModuleViewModel.StatuMessage = AIOStringInfo.ConfigNetSuccess;
                    }
                    else
                    {
                        _scanModuleViewModel.StatuMessage = AIOStringInfo.ConfigNetFail;
                    }
                }
                else if (response.Length < 6)
                {
                    _scanModuleViewModel.StatuMessage = AIOStringInfo.ConfigNetFail;
                }
                else if (6 <= response.Length && response.Length < 17)
                {
                    _scanModuleViewModel.StatuMessage = AIOStringInfo.ConfigNetFail + AIOStringInfo.ErrCode
                        + response[4].ToString("X2") + response[5].ToString("X2");
                }
                else
                {
                    _scanModuleViewModel.StatuMessage = AIOStringInfo.ConfigNetFail + " " + AIOStringInfo.ErrCode
                        + response[5].ToString("X2") + response[6].ToString("X2") + " " + AIOStringInfo.ExecutionState
                        + response[15].ToString("X2") + response[16].ToString("X2");
                }
            }
            catch (Exception ex)
            {
                _scanModuleViewModel.StatuMessage = ex.ToString();
            }
            finally
            {
                _client?.Close();
            }
        }
        /// <summary>
        /// Owning dialog, shared by every ScanInfo created in one scan.
        /// </summary>
        ScanModuleViewModel _scanModuleViewModel;

        /// <summary>
        /// Write-only parser for a 61-byte discovery reply. The CRC of bytes 0–58 must equal bytes
        /// 59–60. Then the name is read from bytes 9–40, the MAC from 41–46, the IP from 47–50, the
        /// subnet from 51–54 and the gateway from 55–58; bytes 0–8 are not read here. Assigning
        /// through the properties fills the display strings too.
        /// </summary>
        public byte[] Datas
        {
            set
            {
                if (value.Length != 61)
                {
                    // The message is formatted with the expected length 61 and the length actually
                    // received.
                    throw new Exception(string.Format(AIOStringInfo.ErrDataLength, 61, value.Length));
                }
                //校验包
                byte[] CRC = RenveLix.Tools.CRC.GetCRC(RenveLix.Tools.BytesToolsHelper.MyByteTakeSpecial(value, 0, 59));
                if (!RenveLix.Tools.BytesToolsHelper.ByteEquals(CRC, RenveLix.Tools.BytesToolsHelper.MyByteTakeSpecial(value, 59, 2)))
                {
                    // Reports both received CRC bytes next to both computed ones.
                    throw new Exception(String.Format(AIOStringInfo.CRCError, value[59], value[60], CRC[0], CRC[1]));
                }
                DeviceName = RenveLix.Tools.BytesToolsHelper.MyByteTakeSpecial(value, 9, 32);
                MAC = RenveLix.Tools.BytesToolsHelper.MyByteTakeSpecial(value, 41, 6);
                IP = RenveLix.Tools.BytesToolsHelper.MyByteTakeSpecial(value, 47, 4);
                Subnet = RenveLix.Tools.BytesToolsHelper.MyByteTakeSpecial(value, 51, 4);
                Getway = RenveLix.Tools.BytesToolsHelper.MyByteTakeSpecial(value, 55, 4);
            }
        }

        public string MACString
        {
            get
            {
                return mACString;
            }
        }

        public string NameString
        {
            get
            {
                return deviceName;
            }
        }

        /// <summary>
        /// The text is parsed into bytes before either field changes, so an unparsable entry leaves
        /// both the old bytes and the old string in place and only writes the exception to the
        /// status. The same holds for SubnetString and GetwayString.
        /// </summary>
        public string IPString
        {
            get
            {
                return iPString;
            }
            set
            {
                try
                {
                    this.iP = RenveLix.Tools.BytesToolsHelper.MyStringToVersion(value);
                    this.iPString = value;
                }
                catch (Exception ex)
                {
                    _scanModuleViewModel.StatuMessage = ex.ToString();
                }
            }
        }

        public string SubnetString
        {
            get
            {
                return subnetString;
            }
            set
            {
                try
                {
                    this.subnet = RenveLix.Tools.BytesToolsHelper.MyStringToVersion(value);
                    this.subnetString = value;
                }
                catch (Exception ex)
                {
                    _scanModuleViewModel.StatuMessage = ex.ToString();
                }
            }
        }

        public string GetwayString
        {
            get
            {
                return getwayString;
            }
            set
            {
                try
                {
                    this.getway = RenveLix.Tools.BytesToolsHelper.MyStringToVersion(value);
                    this.getwayString = value;
                }
                catch (Exception ex)
                {
                    _scanModuleViewModel.StatuMessage = ex.ToString();
                }
            }
        }

        /// <summary>
        /// Keeps mACString in step; the MAC has no string setter, so MACString is changed only from
        /// here.
        /// </summary>
        public byte[] MAC
        {
            get
            {
                return mAC;
            }
            set
            {
                this.mAC = value;
                this.mACString = RenveLix.Tools.BytesToolsHelper.MyMACToString(value);
            }
        }

        public byte[] DeviceName
        {
            set
            {
                // Encoding.Default is the system code page on .NET Framework and UTF-8 on .NET
                // Core. NUL padding is removed, so a name shorter than 32 bytes displays without
                // trailing NULs.
                this.deviceName = Encoding.Default.GetString(value).Replace("\0", "");
            }
        }

        public byte[] IP
        {
            get
            {
                return iP;
            }
            set
            {
                this.iP = value;
                // The byte setters here and the string setters above keep both forms in step
                // whichever side is assigned; ConfigNet sends the byte form.
                this.iPString = RenveLix.Tools.BytesToolsHelper.MyVerToString(value);
            }
        }

        public byte[] Getway
        {
            get
            {
                return getway;
            }
            set
            {
                this.getway = value;
                this.getwayString = RenveLix.Tools.BytesToolsHelper.MyVerToString(value);
            }
        }

        public byte[] Subnet
        {
            get
            {
                return subnet;
            }
            set
            {
                this.subnet = value;
                this.subnetString = RenveLix.Tools.BytesToolsHelper.MyVerToString(value);
            }
        }
    }

}
