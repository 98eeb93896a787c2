/*
 * Runs a firmware update and a device-information query against one device over either a serial
 * port or a UDP socket, chosen by the flag SetInterface stores. LoadFile reads the update file
 * into FileBytes and parses it into FileInfo. GetDeviceParam and Update both run the same
 * handshake: restart request, device query, confirmation, device information. Update then sends
 * the file packet by packet to each selected slot, and both close with a finish exchange. Every
 * byte goes through the private helpers, which switch on isSerialPort, so SetInterface must run
 * before either device task, and each device task opens and later disposes the link itself.
 */
using AIOUpdate.DataPacket;
using AIOUpdate.Tools;
using IUpdateLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
namespace AIOUpdate
{
    /// <summary>
    /// Every task writes the shared link, UpCmd and DownCmd, so two tasks running at once on one
    /// instance would consume each other's bytes and frames. Dispose only releases the link and
    /// Open rebuilds it, so the same instance can run another task afterwards.
    /// </summary>
    public class AioUpdate : IUpdate, IDisposable
    {
        #region ----------------接口函数---------------
        /// <summary>
        /// This socket is closed and replaced in Open and released in Dispose, so this first
        /// instance is only used if sending happens before Open.
        /// </summary>
        private UdpClient _client = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
        /// <summary>
        /// Destination of every UDP send. SetInterface replaces the address with the one it is
        /// given while keeping port 1024, and Open leaves it untouched.
        /// </summary>
        private IPEndPoint _endpoint = new IPEndPoint(IPAddress.Parse("192.168.1.100"), 1024);
        /// <summary>
        /// Receive writes each datagram's sender here, so _endpoint stays the device's address.
        /// </summary>
        private IPEndPoint _sender;
        /// <summary>
        /// Built by SetInterface, then rebuilt and opened by Open at the start of each device task.
        /// Dispose disposes it without clearing the reference, so a non-null value does not mean
        /// the port is open.
        /// </summary>
        public SerialPort serialPort { get; set; }

        /// <summary>
        /// Builds every outgoing frame and is shared by all steps; Update sets DatasIn, SlotNum and
        /// DataNum on it before creating the negotiation and download frames.
        /// </summary>
        private DownloadDataPacket DownCmd = new DownloadDataPacket();
        /// <summary>
        /// Parses incoming bytes: each assignment to DatasIn replaces the bytes that the status
        /// properties read afterwards (RestarDoing, IsAsk, IsBackInf, IsBackConsult,
        /// IsDownloadDataReply, IsFinish) are judged on. Update also sets its DataNum to the packet
        /// number before each reply is parsed.
        /// </summary>
        private UploadDataPacket UpCmd = new UploadDataPacket();

        /// <summary>
        /// Port name kept from SetInterface; Open builds a fresh SerialPort from it at the start of
        /// every device task.
        /// </summary>
        private string Com;
        #endregion

        #region ----------------从外部接收的参数
        /// <summary>
        /// 是否改变mac地址
        /// </summary>
        public bool ChangeMacContral { get; set; }

        /// <summary>
        /// 是否获取设备信息
        /// </summary>
        public bool GetInfoContral { get; set; }

        /// <summary>
        /// 是否进行更新
        /// </summary>
        public bool UpdataContral { get; set; }

        /// <summary>
        /// 升级文件信息
        /// </summary>
        public FieldModuleInformation FileInfo { get; set; }

        /// <summary>
        /// 通讯板、模块的相关信息
        /// </summary>
        public UploadInfo UploadInformation { get; set; }

        /// <summary>
        /// 升级文件
        /// </summary>
        public byte[] FileBytes { get; set; }

        /// <summary>
        /// Set only by SetInterface and read by every helper, so it decides for each send, read,
        /// wait and discard whether the serial port or the UDP client is used.
        /// </summary>
        private bool isSerialPort = false;// 标识是否用来串口还是网口通信

        #endregion

        #region ------------------主要函数---------------
        /// <summary>
        /// Records the transport before any check, so a call that throws still leaves isSerialPort
        /// and Com changed. Serial mode needs a port name and builds an unopened SerialPort at
        /// 115200 baud, 8 data bits, no parity, one stop bit; network mode only needs a parseable
        /// IP. Neither branch opens anything; that happens in Open.
        /// </summary>
        public void SetInterface(string SerialPortNum, string IP, bool IsSerialPort)
        {
            isSerialPort = IsSerialPort;
            Com = SerialPortNum;


            if (IsSerialPort)
            {
                // A null name throws here; serialPort keeps whatever it held, which may be null,
                // and the device tasks check for that before opening.
                if (SerialPortNum != null)
                {
                    try
                    {
                        //串口波特率在这里调感觉更适用
                        this.serialPort = new SerialPort(Com, 115200, Parity.None, 8, StopBits.One);

                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }
                else
                {

                    Exception exception = new Exception("初始化串口失败，没有选择串口");
                    throw exception;
                }
            }
            else
            {
                try
                {
                    // IPAddress.Parse throws on a null or malformed string; the exception goes
                    // back to the caller and _endpoint keeps its previous value.
                    _endpoint = new IPEndPoint(IPAddress.Parse(IP), 1024);
                }
                catch (Exception e)
                {
                    throw e;
                }


            }





        }

        /// <summary>
        /// 加载文件并解析，把文件解析出来的信息赋值给界面对应的显示
        /// </summary>
        /// <param name="ProcessState">进度回调函数</param>
        /// <returns></returns>
        public Task<ParamObject> LoadFile(IProgress<string> ProcessState, string filepath)
        {
            // Everything runs on a thread-pool task, so any exception, including the extension
            // check, ends the returned task with that exception instead of throwing from this
            // call.
            return Task<ParamObject>.Factory.StartNew(() =>
            {
                // Only files with the .norverioData extension are accepted. The check is
                // case-sensitive.
                if (!filepath.EndsWith(".norverioData"))
                {
                    throw new Exception("文件格式为.norverioData，请选择正确的升级文件");
                }

                // The packet object parses whatever bytes its DatasIn setter receives; BackInf
                // then yields the module information.
                FileDataPacket LoadFile = new FileDataPacket();
                // A missing or locked file throws here; the single Read call below asks for the
                // whole length at once.
                FileStream fsRead = new FileStream(filepath, FileMode.Open, FileAccess.Read);

                //　最好指定长度,避免data[]中出现没有读到的byte，其值为空   
                FileBytes = new byte[fsRead.Length];

                //开始对data[]赋值,将文件从头到尾读取到data[]中   
                fsRead.Read(FileBytes, 0, FileBytes.Length);

                fsRead.Close();
                //异步返回进度消息和已经把数据解析到的FileListManage的对应模块中
                ProcessState.Report("导入文件成功");
                // The parsed result is both returned and kept in FileInfo, where Update reads the
                // slot flags, module name, hardware number and MAC settings; FileBytes keeps the
                // raw bytes that Update sends.
                LoadFile.DatasIn = FileBytes;
                return (FileInfo = LoadFile.BackInf);

            }

            );
        }






        /// <summary>
        /// 获取通讯板、模块等的参数信息
        /// 
        /// 具体流程：
        ///     进入远程下载模式：要求上位机启动下载任务，不停的向下位机发送重启命令，重启设备；
        ///                       启动完成后，设备会返回一个重启应答，检测到应答时，进入下载模式。
        ///     等待数据询问：下载模式启动后，设备会向主控板发送“数据询问”命令，检测到这个命令时，上位机可以发送“确认信息”指令。
        ///     等待返回设备信息：上位机检测到数据询问命令后，会发送一条确认指令，下位机收到命令后会发送“返回设备信息”，
        ///                       其中包含了设备的型号、各个模块的型号、各个模块的版本号，接收到命令后，需要回复一个结束应答指令。
        ///     
        /// </summary>
        /// <param name="ProcessState">添加日志信息</param>
        /// <param name="ct">取消在获取信息过程中的任务</param>
        /// <returns></returns>
        public Task<List<AioModuleInfo>> GetDeviceParam(IProgress<string> ProcessState, CancellationToken ct)
        {
            // The result is the module list from the device's information reply, or null when
            // cancelled while waiting for the restart reply.
            return Task<List<AioModuleInfo>>.Factory.StartNew(() =>
            {
                try
                {
                    // Serial mode needs a SerialPort left by SetInterface; network mode skips the
                    // check.
                    if (isSerialPort)
                        if (serialPort == null)
                        {

                            throw new Exception("请选择串口！");
                        }
                    // Opens a fresh port or UDP socket; every helper called below depends on it.
                    Open();
                    UploadInformation = new UploadInfo();
                    // The three flags make each kind of bad reply (length, CRC, content) be
                    // reported once per run of that kind: a new kind reports and clears the other
                    // two, and repeats of the same kind stay silent. They are cleared again
                    // between steps.
                    bool blenghtFalg = false;
                    bool bcrcFalg = false;
                    bool bdataFalg = false;


                    //清空输入缓冲区
                    DiscardInBuffer();

                    // Set when the first reply is already the device's data query, which lets step
                    // two be skipped.
                    bool flagenter = false;
                    ProcessState.Report("等待设备重启，可将设备重新上电");
                    //第一步：进入远程下载模式：要求上位机启动下载任务，不停的向下位机发送“重启命令”，执行重新启动设备；
                    while (!ct.IsCancellationRequested && !isSerialPort)
                    {
                        // Network mode resends the restart frame every 50 ms until more than one
                        // byte is waiting, so the frame keeps arriving while the device comes up;
                        // serial mode skips this loop.
                        Send(DownCmd.CreateRestarPacket());
                        Thread.Sleep(50);
                        if (availableBuffer() > 1)
                        {
                            break;
                        }
                    }
                    // Serial mode sends the restart frame only once and then waits for whatever
                    // the device sends.
                    if (isSerialPort)
                    {
                        Send(DownCmd.CreateRestarPacket());
                    }

                    // Repeats until a valid restart reply or data query is parsed; bad replies are
                    // reported and the loop waits for the next one.
                    while (!ct.IsCancellationRequested)
                    {
                        // Spins without sleeping until more than one byte is waiting or
                        // cancellation is requested.
                        while (!ct.IsCancellationRequested)
                        {
                            if (availableBuffer() > 1)
                            {
                                break;
                            }
                        }
                        // Cancellation here releases the link and ends the task with a null
                        // result.
                        if (ct.IsCancellationRequested)
                        {
                            Dispose();
                            return null;
                        }

                        //设备返回 重启应答 后，进入更新状态；
                        DateTime mytime = DateTime.Now;
                        TimeSpan SpanTime = DateTime.Now - mytime;
                        // Cleared so the status properties only judge bytes gathered in the wait
                        // below.
                        UpCmd.DatasIn = new byte[0];
                        // Gathers until 30 ms pass with no new bytes; each arrival restarts the
                        // window. Example: serial bytes arriving at 0, 10 and 20 ms end the
                        // gathering about 50 ms after the first.
                        while (SpanTime.TotalMilliseconds < 30)
                        {

                            if (availableBuffer() > 0)
                            {
                                byte[] Cbuf = new byte[availableBuffer()];
                                // Read is sized from the count waiting now; on the network it
                                // returns one whole datagram whatever that count was.
                                Cbuf = Read(Cbuf.Length);

                                UpCmd.DatasIn = BytesToolsHelper.MyContat(UpCmd.DatasIn, Cbuf);

                                mytime = DateTime.Now;
                                // On the network the first datagram ends the gathering; serial
                                // keeps reading until the quiet window passes.
                                if (!isSerialPort)
                                    break;
                            }

                            SpanTime = DateTime.Now - mytime;
                        }



                        // Either reply counts: a restart reply moves on to step two, and a data
                        // query means the device is already waiting, so flagenter is set as well.
                        if (this.UpCmd.RestarDoing.Basic == DataPacket.DataErrorBasicType.DataRight || this.UpCmd.IsAsk.Basic == DataPacket.DataErrorBasicType.DataRight)
                        {
                            if (this.UpCmd.IsAsk.Basic == DataPacket.DataErrorBasicType.DataRight)
                            {
                                flagenter = true;

                            }


                            break;
                        }
                        else
                        {
                            // The error reports use only the restart reply's status, even when the
                            // buffer held some other frame.
                            if (UpCmd.RestarDoing.Basic == DataPacket.DataErrorBasicType.LenghtError)
                            {
                                if (!blenghtFalg)
                                {
                                    ProcessState.Report("“重启响应”报文长度错误！" + this.UpCmd.RestarDoing.ErrorCode);
                                    blenghtFalg = true;
                                    bcrcFalg = false;
                                    bdataFalg = false;
                                }

                            }
                            else if (this.UpCmd.RestarDoing.Basic == DataPacket.DataErrorBasicType.CRCError)
                            {

                                if (!bcrcFalg)
                                {
                                    ProcessState.Report("“重启响应”报文CRC错误！");
                                    blenghtFalg = false;
                                    bcrcFalg = true;
                                    bdataFalg = false;
                                }
                            }
                            else
                            {
                                if (!bdataFalg)
                                {
                                    ProcessState.Report("“重启响应”报文数据内容错误！" + this.UpCmd.RestarDoing.ErrorCode);
                                    blenghtFalg = false;
                                    bcrcFalg = false;
                                    bdataFalg = true;
                                }
                            }
                        }
                    }
                    blenghtFalg = false;
                    bcrcFalg = false;
                    bdataFalg = false;

                    //第二步：等待数据询问：下载模式启动后，设备会向主控板发送“数据询问”命令，检测到这个命令时，上位机可以发送“确认信息”指令。
                    while (!ct.IsCancellationRequested && !flagenter) //已经收到询问时不再接收数据
                    {
                        // Waits for any byte, spinning; the whole step is skipped when flagenter
                        // is set or the task is cancelled.
                        while (!ct.IsCancellationRequested)
                        {
                            if (availableBuffer() > 0)
                            {
                                break;
                            }
                        }
                        if (!ct.IsCancellationRequested)
                        {
                            // Receive(50) returns at once on the network with at most one
                            // datagram, and on serial gathers until 50 ms of silence.
                            UpCmd.DatasIn = Receive(50);

                            if (UpCmd.IsAsk.Basic == DataPacket.DataErrorBasicType.DataRight)
                            {

                                break;
                            }
                            else
                            {
                                if (UpCmd.IsAsk.Basic == DataErrorBasicType.LenghtError)
                                {
                                    if (!blenghtFalg)
                                    {
                                        ProcessState.Report("“询问”报文长度错误！" + this.UpCmd.IsAsk.ErrorCode);
                                        blenghtFalg = true;
                                        bcrcFalg = false;
                                        bdataFalg = false;
                                    }

                                }
                                else if (this.UpCmd.IsAsk.Basic == DataPacket.DataErrorBasicType.CRCError)
                                {

                                    if (!bcrcFalg)
                                    {
                                        ProcessState.Report("“询问”报文CRC错误！");
                                        blenghtFalg = false;
                                        bcrcFalg = true;
                                        bdataFalg = false;
                                    }
                                }
                                else
                                {
                                    if (!bdataFalg)
                                    {
                                        ProcessState.Report("“询问”报文数据内容错误！" + this.UpCmd.IsAsk.ErrorCode);
                                        blenghtFalg = false;
                                        bcrcFalg = false;
                                        bdataFalg = true;
                                    }
                                }


                            }
                        }

                    }
                    blenghtFalg = false;
                    bcrcFalg = false;
                    bdataFalg = false;

                    // Drops anything left from the query so the confirmation's reply starts in an
                    // empty buffer.
                    DiscardInBuffer();
                    //第三步：等待返回设备信息：上位机检测到数据询问命令后，会发送一条确认指令，下位机收到命令后会发送“返回设备信息”，其中包含了设备的型号、各个模块的型号、各个模块的版本号，接收到命令后，需要回复一个结束应答指令。
                    while (!ct.IsCancellationRequested)
                    {
                        byte[] temp0 = new byte[0];
                        // The confirmation is resent on every pass until a valid information reply
                        // is parsed.
                        Send(DownCmd.CreateMakeSurePacket());

                        //设定一个超时时间
                        DateTime mytime = DateTime.Now;
                        TimeSpan SpanTime = DateTime.Now - mytime;

                        // Waits up to 5000 ms for a first byte; if none arrives, the gathering
                        // below still runs, yields an empty buffer, and that is parsed before the
                        // confirmation is sent again.
                        while (SpanTime.TotalMilliseconds < 5000 && !ct.IsCancellationRequested)
                        {
                            if (availableBuffer() > 0)
                                break;
                            SpanTime = DateTime.Now - mytime;
                        }

                        // The window restarts so the 200 ms gathering begins when the first byte
                        // is seen, or right after the 5000 ms wait ran out.
                        mytime = DateTime.Now;
                        SpanTime = DateTime.Now - mytime;

                        // Same gathering as in step one but with a 200 ms silence window; network
                        // mode keeps only one datagram.
                        while (SpanTime.TotalMilliseconds < 200)
                        {

                            if (availableBuffer() > 0)
                            {
                                byte[] Cbuf = new byte[availableBuffer()];
                                Cbuf = Read(Cbuf.Length);

                                temp0 = BytesToolsHelper.MyContat(temp0, Cbuf);

                                mytime = DateTime.Now;
                                if (!isSerialPort)
                                    break;
                            }

                            SpanTime = DateTime.Now - mytime;
                        }

                        UpCmd.DatasIn = temp0;

                        if (this.UpCmd.IsBackInf.Basic == DataPacket.DataErrorBasicType.DataRight)
                        {
                            // Stores the parsed module list; the caller receives it once the
                            // finish exchange is done.
                            UploadInformation.Info = UpCmd.BackInf;

                            break;
                        }
                        else
                        {
                            if (UpCmd.IsBackInf.Basic == DataErrorBasicType.LenghtError)
                            {

                                if (!blenghtFalg)
                                {
                                    ProcessState.Report("“返回设备信息”报文长度错误！" + UpCmd.IsBackInf.ErrorCode);
                                    blenghtFalg = true;
                                    bcrcFalg = false;
                                    bdataFalg = false;
                                }

                            }
                            else if (UpCmd.IsBackInf.Basic == DataPacket.DataErrorBasicType.CRCError)
                            {

                                if (!bcrcFalg)
                                {
                                    ProcessState.Report("“返回设备信息”报文CRC错误！");
                                    blenghtFalg = false;
                                    bcrcFalg = true;
                                    bdataFalg = false;
                                }
                            }
                            else
                            {
                                if (!bdataFalg)
                                {
                                    ProcessState.Report("“返回设备信息”报文数据内容错误！" + UpCmd.IsBackInf.Basic);
                                    blenghtFalg = false;
                                    bcrcFalg = false;
                                    bdataFalg = true;
                                }
                            }
                        }
                    }
                    blenghtFalg = false;
                    bcrcFalg = false;
                    bdataFalg = false;
                    //第四步：接收到命令后，需要回复一个结束应答指令
                    DiscardInBuffer();
                    while (!ct.IsCancellationRequested)
                    {
                        // Each pass sends the finish frame and waits up to 100 ms (300 minus 200)
                        // for the first byte; serial then gathers until 200 ms of silence. An
                        // empty or bad reply sends the finish frame again.
                        UpCmd.DatasIn = SendAndReceive(DownCmd.CreateFinishPacket(), 200, 300);

                        if (UpCmd.IsFinish.Basic == DataPacket.DataErrorBasicType.DataRight)
                        {
                            // Only a valid finish reply or cancellation leaves this loop.
                            ProcessState.Report("上传设备信息完成");

                            break;
                        }
                        else
                        {
                            if (UpCmd.IsFinish.Basic == DataErrorBasicType.LenghtError)
                            {

                                if (!blenghtFalg)
                                {
                                    ProcessState.Report("“结束”报文长度错误！" + UpCmd.IsFinish.ErrorCode);
                                    blenghtFalg = true;
                                    bcrcFalg = false;
                                    bdataFalg = false;
                                }

                            }
                            else if (UpCmd.IsFinish.Basic == DataPacket.DataErrorBasicType.CRCError)
                            {

                                if (!bcrcFalg)
                                {
                                    ProcessState.Report("“结束”报文CRC错误！");
                                    blenghtFalg = false;
                                    bcrcFalg = true;
                                    bdataFalg = false;
                                }
                            }
                            else
                            {
                                if (!bdataFalg)
                                {
                                    ProcessState.Report("“结束”报文数据内容错误！" + UpCmd.IsFinish.ErrorCode);
                                    blenghtFalg = false;
                                    bcrcFalg = false;
                                    bdataFalg = true;
                                }
                            }
                        }

                    }


                    // The link is released before the stored list is handed back.
                    Dispose();

                    return UploadInformation.Info;

                }
                catch (Exception e)
                {
                    // Any exception closes the link, is reported as text through ProcessState and
                    // is thrown again, so the returned task ends with it.
                    Dispose();
                    ProcessState.Report(e.ToString());
                    throw e;
                }

            });
        }


        /// <summary>
        /// 开始在线升级,按照通讯板->模块1->模块2->模块3->模块4的方式发送升级文件
        /// 
        /// 
        /// 具体流程：
        ///     启动下载：要求上位机启动下载任务，不停的向下位机发送重启命令，重启设备；启动完成后，设备会返回一个重启应答，检测到应答时，转入下一个流程。
        ///     等待数据询问：下载模式启动后，设备会向主控板发送“数据询问”命令，检测到这个命令时，上位机可以发送“确认信息”指令。
        ///     等待返回设备信息：上位机检测到数据询问命令后，会发送一条确认指令，下位机收到命令后会发送“返回设备信息”，
        ///                       其中包含了设备的型号、各个模块的型号、各个模块的版本号。
        ///     数据协商：上位机收到“返回设备信息”后就可以知道，连接的设备的型号，基于此，匹配要升级的设备的类型型号。如果一致，
        ///              那进入升级模式，发送“数据协商”命令。“数据协商”应答返回后，表示设备已经为更新数据做好准备。
        ///     下载数据包并等待响应：上位机按包号依次发送“下载数据包”，设备返回“下载数据包响应”应答后再发送下一包。
        ///                            包号从0开始对应文件的第0个数据包。
        ///     升级完成：下载了所有包后，上位机发送“结束”指令。
        /// </summary>
        /// <param name="ProcessState">添加日志</param>
        /// <param name="ProgressState">添加升级进度报告</param>
        /// <param name="ct">取消更新任务</param>
        /// <returns></returns>
        public Task<ParamObject> Update(IProgress<ParamObject> UploadInf, IProgress<ProgressState> ProgressState, IProgress<string> ProcessState, OperationType OperationLevel,CancellationToken ct)
        {
            // The result is always null; device information goes out through UploadInf and packet
            // progress through ProgressState.
            return Task<ParamObject>.Factory.StartNew(() =>
            {
                try
                {
                    // Both checks run before the link is opened, so a missing file or an empty
                    // slot selection touches no hardware.
                    if (FileInfo == null)
                    {
                        Exception exception = new Exception("选择一个升级文件！");
                        throw exception;
                    }

                    // At least one of the five upgrade flags must be set.
                    if (!FileInfo.UpgradeCommunicationBoard && !FileInfo.UpgradeModule1 && !FileInfo.UpgradeModule2 && !FileInfo.UpgradeModule3 && !FileInfo.UpgradeModule4)
                    {
                        {
                            Exception exception = new Exception("选择一个升级模块！");
                            throw exception;
                        }
                    }
                    if (isSerialPort)
                        if (serialPort == null)
                        {

                            throw new Exception("请选择串口！");
                        }
                    Open();

                    // A fresh UploadInfo per run, so nothing from an earlier run's device list is
                    // checked against this file.
                    UploadInformation = new UploadInfo();

                    bool blenghtFalg = false;
                    bool bcrcFalg = false;
                    bool bdataFalg = false;

                    // Number of download packets per slot, computed once the device information
                    // has arrived.
                    int DLength;


                    //清空输入缓冲区
                    DiscardInBuffer();
                    // Set when the first reply is already the data query, skipping step two.
                    bool flagenter = false;
                    ProcessState.Report("等待设备重启，可将设备重新上电");
                    //第一步：进入远程下载模式：要求上位机启动下载任务，不停的向下位机发送“重启命令”，执行重新启动设备；
                    while (!ct.IsCancellationRequested && !isSerialPort)
                    {
                        // Same handshake as GetDeviceParam's first three steps; network mode
                        // resends the restart frame every 50 ms until more than one byte waits.
                        Send(DownCmd.CreateRestarPacket());
                        Thread.Sleep(50);
                        if (availableBuffer() > 1)
                        {
                            break;
                        }
                    }
                    if (isSerialPort)
                    {

                        Send(DownCmd.CreateRestarPacket());
                    }

                    while (!ct.IsCancellationRequested)
                    {
                        while (!ct.IsCancellationRequested)
                        {
                            if (availableBuffer() > 1)
                            {
                                break;
                            }
                        }
                        // Cancelled before any reply: the link is released and the result is null.
                        if (ct.IsCancellationRequested)
                        {
                            Dispose();
                            return null;
                        }

                        //设备返回 重启应答 后，进入更新状态；
                        DateTime mytime = DateTime.Now;
                        TimeSpan SpanTime = DateTime.Now - mytime;
                        UpCmd.DatasIn = new byte[0];
                        // Gathers until 30 ms pass with nothing new; network mode keeps only the
                        // first datagram.
                        while (SpanTime.TotalMilliseconds < 30)
                        {
                            if (availableBuffer() > 0)
                            {
                                byte[] Cbuf = new byte[availableBuffer()];
                                Cbuf = Read(Cbuf.Length);
                                UpCmd.DatasIn = BytesToolsHelper.MyContat(UpCmd.DatasIn, Cbuf);

                                mytime = DateTime.Now;
                                if (!isSerialPort)
                                    break;

                            }
                            SpanTime = DateTime.Now - mytime;
                        }



                        // A restart reply moves on; a data query also sets flagenter so step two
                        // is skipped.
                        if (this.UpCmd.RestarDoing.Basic == DataPacket.DataErrorBasicType.DataRight || this.UpCmd.IsAsk.Basic == DataPacket.DataErrorBasicType.DataRight)
                        {
                            if (this.UpCmd.IsAsk.Basic == DataPacket.DataErrorBasicType.DataRight)
                            {
                                flagenter = true;
                                
                            }
                            break;
                        }
                        else
                        {
                            if (UpCmd.RestarDoing.Basic == DataPacket.DataErrorBasicType.LenghtError)
                            {
                                if (!blenghtFalg)
                                {
                                    ProcessState.Report("“重启响应”报文长度错误！" + this.UpCmd.RestarDoing.ErrorCode);
                                    blenghtFalg = true;
                                    bcrcFalg = false;
                                    bdataFalg = false;
                                }

                            }
                            else if (this.UpCmd.RestarDoing.Basic == DataPacket.DataErrorBasicType.CRCError)
                            {

                                if (!bcrcFalg)
                                {
                                    ProcessState.Report("“重启响应”报文CRC错误！");
                                    blenghtFalg = false;
                                    bcrcFalg = true;
                                    bdataFalg = false;
                                }
                            }
                            else
                            {
                                if (!bdataFalg)
                                {
                                    ProcessState.Report("“重启响应”报文数据内容错误！" + this.UpCmd.RestarDoing.ErrorCode);
                                    blenghtFalg = false;
                                    bcrcFalg = false;
                                    bdataFalg = true;
                                }
                            }
                        }
                    }
                    blenghtFalg = false;
                    bcrcFalg = false;
                    bdataFalg = false;

                    //第二步：等待数据询问：下载模式启动后，设备会向主控板发送“数据询问”命令，检测到这个命令时，上位机可以发送“确认信息”指令。
                    while (!ct.IsCancellationRequested && !flagenter) //已经收到询问时不再接收数据
                    {
                        while (!ct.IsCancellationRequested)
                        {
                            if (availableBuffer() > 0)
                            {
                                break;
                            }
                        }
                        if (!ct.IsCancellationRequested)
                        {
                            // At most one datagram on the network, or bytes until 50 ms of silence
                            // on serial.
                            UpCmd.DatasIn = Receive(50);

                            if (UpCmd.IsAsk.Basic == DataPacket.DataErrorBasicType.DataRight)
                            {

                                break;
                            }
                            else
                            {
                                if (UpCmd.IsAsk.Basic == DataErrorBasicType.LenghtError)
                                {

                                    if (!blenghtFalg)
                                    {
                                        ProcessState.Report("“询问”报文长度错误！" + this.UpCmd.IsAsk.ErrorCode);
                                        blenghtFalg = true;
                                        bcrcFalg = false;
                                        bdataFalg = false;
                                    }

                                }
                                else if (this.UpCmd.IsAsk.Basic == DataPacket.DataErrorBasicType.CRCError)
                                {

                                    if (!bcrcFalg)
                                    {
                                        ProcessState.Report("“询问”报文CRC错误！");
                                        blenghtFalg = false;
                                        bcrcFalg = true;
                                        bdataFalg = false;
                                    }
                                }
                                else
                                {
                                    if (!bdataFalg)
                                    {
                                        ProcessState.Report("“询问”报文数据内容错误！" + this.UpCmd.IsAsk.ErrorCode);
                                        blenghtFalg = false;
                                        bcrcFalg = false;
                                        bdataFalg = true;
                                    }
                                }


                            }
                        }

                    }
                    blenghtFalg = false;
                    bcrcFalg = false;
                    bdataFalg = false;

                    // Empties the input so the confirmation's reply is read from a clean buffer.
                    DiscardInBuffer();
                    //第三步：等待返回设备信息：上位机检测到数据询问命令后，会发送一条确认指令，下位机收到命令后会发送“返回设备信息”，其中包含了设备的型号、各个模块的型号、各个模块的版本号。
                    while (!ct.IsCancellationRequested)
                    {
                        byte[] temp0 = new byte[0];
                        Send(DownCmd.CreateMakeSurePacket());

                        //设定一个超时时间
                        DateTime mytime = DateTime.Now;
                        TimeSpan SpanTime = DateTime.Now - mytime;

                        // Up to 5000 ms for a first byte; an empty result is parsed and the
                        // confirmation is sent again.
                        while (SpanTime.TotalMilliseconds < 5000 && !ct.IsCancellationRequested)
                        {
                            if (availableBuffer() > 0)
                                break;
                            SpanTime = DateTime.Now - mytime;
                        }

                        mytime = DateTime.Now;
                        SpanTime = DateTime.Now - mytime;

                        // Gathers until 200 ms of silence on serial, or one datagram on the
                        // network.
                        while (SpanTime.TotalMilliseconds < 200)
                        {

                            if (availableBuffer() > 0)
                            {

                                byte[] Cbuf = new byte[availableBuffer()];
                                Cbuf = Read(Cbuf.Length);

                                temp0 = BytesToolsHelper.MyContat(temp0, Cbuf);

                                mytime = DateTime.Now;
                                if (!isSerialPort)
                                    break;
                            }

                            SpanTime = DateTime.Now - mytime;
                        }

                        UpCmd.DatasIn = temp0;

                        if (this.UpCmd.IsBackInf.Basic == DataPacket.DataErrorBasicType.DataRight)
                        {
                            // The module list is stored and the whole UploadInformation is
                            // reported through UploadInf before any packet is sent.
                            UploadInformation.Info = UpCmd.BackInf;
                            //通讯板和模块的信息已经获取到
                            UploadInf.Report(UploadInformation);
                            break;
                        }
                        else
                        {
                            if (UpCmd.IsBackInf.Basic == DataErrorBasicType.LenghtError)
                            {

                                if (!blenghtFalg)
                                {
                                    ProcessState.Report("“返回设备信息”报文长度错误！" + UpCmd.IsBackInf.ErrorCode);
                                    blenghtFalg = true;
                                    bcrcFalg = false;
                                    bdataFalg = false;
                                }

                            }
                            else if (UpCmd.IsBackInf.Basic == DataPacket.DataErrorBasicType.CRCError)
                            {

                                if (!bcrcFalg)
                                {
                                    ProcessState.Report("“返回设备信息”报文CRC错误！");
                                    blenghtFalg = false;
                                    bcrcFalg = true;
                                    bdataFalg = false;
                                }

                            }
                            else
                            {
                                if (!bdataFalg)
                                {
                                    ProcessState.Report("“返回设备信息”报文数据内容错误！" + UpCmd.IsBackInf.Basic);
                                    blenghtFalg = false;
                                    bcrcFalg = false;
                                    bdataFalg = true;
                                }
                            }
                        }
                    }



                    //按照通讯板->模块1->模块2->模块3->模块4的方式发送升级文件
                    DownCmd.DatasIn = FileBytes;

                    // DLength is the ceiling of the body length over PacketLength, the body being
                    // everything after the first HeadLength bytes. Example: a body of 2.5 ×
                    // PacketLength bytes leaves a remainder, so DLength is 2 + 1 = 3; a body of
                    // exactly 2 × PacketLength gives 2.
                    if (((FileBytes.Length - PacketFrame.HeadLength) % PacketFrame.PacketLength) == 0)
                    {

                        DLength = (FileBytes.Length - PacketFrame.HeadLength) / PacketFrame.PacketLength;
                    }
                    else
                    {

                        DLength = (FileBytes.Length - PacketFrame.HeadLength) / PacketFrame.PacketLength + 1;
                    }

                    // Converted before the loop whether or not ChangeMAC is set; the bytes are
                    // written only for slots that are upgraded with ChangeMAC on.
                    byte[] chgMAC = BytesToolsHelper.MyStringToMAC(FileInfo.ModuleMAC);

                    // Slots are visited in order 0 (communication board) to 4; a slot whose
                    // upgrade flag is off matches no branch, leaves needopen false and only has
                    // its input discarded. Each selected slot receives the same DLength packets
                    // built from DownCmd.DatasIn, differing only in SlotNum.
                    for (byte j = 0; !ct.IsCancellationRequested && j <= 4; j++)
                    {
                        bool needopen = false;
                        //选择需要更新的模块
                        if (j == 0 && FileInfo.UpgradeCommunicationBoard)
                        {

                            // Info[0] is treated as the communication board. The file passes if
                            // its module name matches, or at Advanced level if the hardware
                            // numbers match, or always at Super level. Example: Advanced level,
                            // names differ, hardware numbers equal: accepted.
                            if (UploadInformation.Info[0].ModuleName == FileInfo.ModuleName || (OperationLevel == OperationType.Advanced && UploadInformation.Info[0].ModuleHardwareNumber == FileInfo.ModuleHardwareNumber) || OperationLevel == OperationType.Super)
                            {
                                DownCmd.SlotNum = 0;
                                needopen = true;

                            }
                            else
                            {
                                // A refused slot sends one finish frame without waiting for a
                                // reply, then the exception ends the whole update and no later
                                // slot is tried.
                                Send(DownCmd.CreateFinishPacket());
                                throw new Exception("升级文件中的设备型号与通讯板模块的不匹配或权限密码错误");
                            }

                        }
                        else if (j == 1 && FileInfo.UpgradeModule1)
                        {
                            // Entries from index 1 on are searched by their SlotNumber, not by
                            // list position; each entry with slot 1 must pass the same name,
                            // hardware-number or level check, or the update stops.
                            bool isPlugin = false;
                            //查看Info中是否存在相关模块的信息，存在的话可以更新，否则不进行任何操作
                            for (int i = 1; i < UploadInformation.Info.Count(); i++)
                            {

                                IOBoardInformation info = UploadInformation.Info[i] as IOBoardInformation;
                                if (info.SlotNumber == 1)
                                {
                                    isPlugin = true;
                                    if (info.ModuleName == FileInfo.ModuleName || (OperationLevel == OperationType.Advanced && UploadInformation.Info[i].ModuleHardwareNumber == FileInfo.ModuleHardwareNumber) || OperationLevel == OperationType.Super)
                                    {
                                        DownCmd.SlotNum = 1;
                                        needopen = true;

                                    }
                                    else
                                    {
                                        Send(DownCmd.CreateFinishPacket());
                                        throw new Exception("升级文件中的设备型号与模块1的不匹配或权限密码错误");
                                    }

                                }

                            }


                            // No entry reported slot 1, so the update stops after a finish frame.
                            if (!isPlugin)
                            {

                                Send(DownCmd.CreateFinishPacket());
                                throw new Exception("插槽1没有插入模块");
                            }


                        }
                        else if (j == 2 && FileInfo.UpgradeModule2)
                        {
                            // Same lookup and check as for slot 1, against slot 2.
                            bool isPlugin = false;
                            for (int i = 1; i < UploadInformation.Info.Count(); i++)
                            {
                                IOBoardInformation info = UploadInformation.Info[i] as IOBoardInformation;
                                if (info.SlotNumber == 2)
                                {
                                    isPlugin = true;
                                    if (info.ModuleName == FileInfo.ModuleName || (OperationLevel == OperationType.Advanced && UploadInformation.Info[i].ModuleHardwareNumber == FileInfo.ModuleHardwareNumber) || OperationLevel == OperationType.Super)
                                    {
                                        DownCmd.SlotNum = 2;
                                        needopen = true;

                                    }
                                    else
                                    {
                                        Send(DownCmd.CreateFinishPacket());
                                        throw new Exception("升级文件中的设备型号与模块2不匹配或权限密码错误");
                                    }

                                }

                            }
                            if (!isPlugin)
                            {
                                Send(DownCmd.CreateFinishPacket());
                                throw new Exception("插槽2没有插入模块");
                            }

                        }
                        else if (j == 3 && FileInfo.UpgradeModule3)
                        {
                            // Same lookup and check, against slot 3.
                            bool isPlugin = false;
                            for (int i = 1; i < UploadInformation.Info.Count(); i++)
                            {

                                IOBoardInformation info = UploadInformation.Info[i] as IOBoardInformation;
                                if (info.SlotNumber == 3)
                                {
                                    isPlugin = true;
                                    if (info.ModuleName == FileInfo.ModuleName || (OperationLevel == OperationType.Advanced && UploadInformation.Info[i].ModuleHardwareNumber == FileInfo.ModuleHardwareNumber) || OperationLevel == OperationType.Super)
                                    {
                                        DownCmd.SlotNum = 3;
                                        needopen = true;

                                    }
                                    else
                                    {
                                        Send(DownCmd.CreateFinishPacket());
                                        throw new Exception("升级文件中的设备型号与模块3不匹配或权限密码错误");
                                    }

                                }

                            }
                            if (!isPlugin)
                            {

                                Send(DownCmd.CreateFinishPacket());
                                throw new Exception("插槽3没有插入模块");
                            }

                        }
                        else if (j == 4 && FileInfo.UpgradeModule4)
                        {
                            // Same lookup and check, against slot 4.
                            bool isPlugin = false;
                            for (int i = 1; i < UploadInformation.Info.Count(); i++)
                            {

                                IOBoardInformation info = UploadInformation.Info[i] as IOBoardInformation;
                                if (info.SlotNumber == 4)
                                {
                                    isPlugin = true;
                                    if (info.ModuleName == FileInfo.ModuleName || (OperationLevel == OperationType.Advanced && UploadInformation.Info[i].ModuleHardwareNumber == FileInfo.ModuleHardwareNumber) || OperationLevel == OperationType.Super)
                                    {
                                        DownCmd.SlotNum = 4;
                                        needopen = true;

                                    }
                                    else
                                    {
                                        Send(DownCmd.CreateFinishPacket());
                                        throw new Exception("升级文件中的设备型号与模块4不匹配或权限密码错误");
                                    }


                                }

                            }
                            if (!isPlugin)
                            {
                                Send(DownCmd.CreateFinishPacket());
                                throw new Exception("插槽4没有插入模块");
                            }

                        }

                        // Cleared per slot so the first error of each kind is reported again for
                        // the next slot.
                        blenghtFalg = false;
                        bcrcFalg = false;
                        bdataFalg = false;

                        // Drops leftovers from the previous slot's exchange before negotiation.
                        DiscardInBuffer();


                        // Only a slot that passed its check reaches here. The six bytes at offsets
                        // 16532 to 16537 of DownCmd.DatasIn are overwritten before negotiation,
                        // with FileInfo.ModuleMAC when FileInfo.ChangeMAC is set or with the
                        // communication board's reported MAC otherwise. A buffer shorter than
                        // 16538 bytes makes these writes throw IndexOutOfRangeException, which the
                        // catch reports and rethrows.
                        if (needopen)
                        {

                            //酌情修改mac地址
                            if (this.FileInfo.ChangeMAC)
                            {
                                //把更改的MAC值添加到此部分里面
                                DownCmd.DatasIn[16532] = chgMAC[0];
                                DownCmd.DatasIn[16533] = chgMAC[1];
                                DownCmd.DatasIn[16534] = chgMAC[2];
                                DownCmd.DatasIn[16535] = chgMAC[3];
                                DownCmd.DatasIn[16536] = chgMAC[4];
                                DownCmd.DatasIn[16537] = chgMAC[5];

                            }
                            else//未选择更改的时候把本机的mac地址添加到上位机，目的是为了不令主控板的mac地址清0
                            {
                                // Takes the communication board's MAC from Info[0] as reported in
                                // step three, so these bytes carry the device's current value when
                                // no change is requested.
                                byte[] Macbuf = BytesToolsHelper.MyStringToMAC((UploadInformation.Info[0] as CommunicationBoardInformation).ModuleMAC);

                                DownCmd.DatasIn[16532] = Macbuf[0];
                                DownCmd.DatasIn[16533] = Macbuf[1];
                                DownCmd.DatasIn[16534] = Macbuf[2];
                                DownCmd.DatasIn[16535] = Macbuf[3];
                                DownCmd.DatasIn[16536] = Macbuf[4];
                                DownCmd.DatasIn[16537] = Macbuf[5];

                            }

                            ProcessState.Report("等待“协商”回复");
                            // Negotiation repeats until a valid negotiation reply or cancellation;
                            // each pass discards input before sending, so bytes that arrived
                            // before this frame are not parsed.
                            while (!ct.IsCancellationRequested)
                            {
                                DiscardInBuffer();
                                Send(DownCmd.CreateConsultPacket());

                                // Cleared so the checks below see an empty buffer if nothing
                                // arrives.
                                UpCmd.DatasIn = new byte[0];
                                if (!isSerialPort)
                                {
                                    // The enclosing loop runs at most once because of the break
                                    // after Receive; the inner loop waits up to ten seconds for
                                    // any datagram, and Receive then takes one if present.
                                    DateTime mytime = DateTime.Now;
                                    TimeSpan SpanTime = DateTime.Now - mytime;
                                    while (!ct.IsCancellationRequested && UpCmd.DatasIn.Length == 0)
                                    {
                                        mytime = DateTime.Now;


                                        while (SpanTime.TotalMilliseconds < 10000 && !ct.IsCancellationRequested)
                                        {
                                            if (availableBuffer() > 0)
                                            {
                                                break;
                                            }
                                            SpanTime = DateTime.Now - mytime;

                                        }
                                        UpCmd.DatasIn = Receive(200);
                                        break;


                                    }
                                }
                                else
                                {
                                    // Also a single pass: Receive(200) gathers bytes until 200 ms
                                    // go by with none arriving, returning an empty array if
                                    // nothing came.
                                    while (!ct.IsCancellationRequested && UpCmd.DatasIn.Length == 0)
                                    {
                                        UpCmd.DatasIn = Receive(200);
                                        break;
                                    }
                                }


                                // An empty read sends the negotiation frame again without any
                                // report; only non-empty replies are checked and their errors
                                // reported.
                                if (UpCmd.DatasIn.Count() > 0)
                                {
                                    if (UpCmd.IsBackConsult.Basic == DataPacket.DataErrorBasicType.DataRight)
                                        break;
                                    else
                                    {
                                        if (UpCmd.IsBackConsult.Basic == DataErrorBasicType.LenghtError)
                                        {

                                            if (!blenghtFalg)
                                            {
                                                ProcessState.Report("“协商”报文长度错误！" + UpCmd.IsBackConsult.ErrorCode);
                                                blenghtFalg = true;
                                                bcrcFalg = false;
                                                bdataFalg = false;
                                            }

                                        }
                                        else if (this.UpCmd.IsBackConsult.Basic == DataPacket.DataErrorBasicType.CRCError)
                                        {

                                            if (!bcrcFalg)
                                            {
                                                ProcessState.Report("“协商”报文CRC错误！");
                                                blenghtFalg = false;
                                                bcrcFalg = true;
                                                bdataFalg = false;
                                            }
                                        }
                                        else
                                        {
                                            if (!bdataFalg)
                                            {
                                                ProcessState.Report("“协商”报文数据内容错误！" + this.UpCmd.IsBackConsult.ErrorCode);
                                                blenghtFalg = false;
                                                bcrcFalg = false;
                                                bdataFalg = true;
                                            }
                                        }


                                    }
                                }

                            }

                            // Reports which slot is being written, chosen by the SlotNum set
                            // during the slot check.
                            if (needopen)
                            {
                                //这里添加通知当前正在进行更新的任务
                                if (DownCmd.SlotNum == 0)
                                {
                                    ProcessState.Report("正在更新通讯板固件");

                                }
                                else if (DownCmd.SlotNum == 1)
                                {
                                    ProcessState.Report("正在更新1#插槽处模块固件");

                                }
                                else if (DownCmd.SlotNum == 2)
                                {
                                    ProcessState.Report("正在更新2#插槽处模块固件");

                                }
                                else if (DownCmd.SlotNum == 3)
                                {
                                    ProcessState.Report("正在更新3#插槽处模块固件");

                                }
                                else if (DownCmd.SlotNum == 4)
                                {
                                    ProcessState.Report("正在更新4#插槽处模块固件");
                                }
                            }

                            // One ProgressState instance is filled and reported for every packet
                            // of every slot. Total is DLength - 1 and Current the packet number,
                            // so with DLength 3 the reports read 0/2, 1/2, 2/2 and restart at 0
                            // for the next slot.
                            ProgressState _processstate = new ProgressState();
                            for (ushort i = 0; (i < DLength) && !ct.IsCancellationRequested; i++)
                            {
                                //向主界面发送升级状态  
                                _processstate.Total = DLength - 1;
                                _processstate.Current = i;
                                ProgressState.Report(_processstate);

                                //计算包号
                                DownCmd.DataNum = i;
                                // Both packet objects carry the packet number, which starts at 0
                                // again for each slot.
                                UpCmd.DataNum = i;

                                blenghtFalg = false;
                                bcrcFalg = false;
                                bdataFalg = false;

                                //清空串口接收缓冲区，防止之前接收到的datas对此次交互产生影响
                                DiscardInBuffer();
                                // Sends the same packet again until its reply is parsed as valid
                                // or cancellation is requested; no retry count limits this.
                                while (!ct.IsCancellationRequested)
                                {
                                    //如何返回两边都能对上，则跳出，否则继续重发数据

                                    Send(DownCmd.CreateDownloadPacket());

                                    UpCmd.DatasIn = new byte[0];
                                    // A packet or reply lost on the way leaves nothing to read, so
                                    // the wait ends after a second and the packet is resent.
                                    DateTime sent = DateTime.Now;
                                    while (!ct.IsCancellationRequested && UpCmd.DatasIn.Length == 0 && (DateTime.Now - sent).TotalMilliseconds < 1000)
                                    {
                                        // On serial each empty Receive takes 200 ms, so the
                                        // one-second window allows about five attempts; on the
                                        // network Receive returns at once and the loop polls until
                                        // a datagram arrives or the second runs out.
                                        UpCmd.DatasIn = Receive(200);

                                    }

                                    if (UpCmd.IsDownloadDataReply.Basic == DataPacket.DataErrorBasicType.DataRight)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        if (UpCmd.IsDownloadDataReply.Basic == DataErrorBasicType.LenghtError)
                                        {
                                            if (!blenghtFalg)
                                            {
                                                // Length errors on packet 0 are never reported and
                                                // leave the flags cleared; from packet 1 on, the
                                                // first one in a row is reported.
                                                if (i != 0)
                                                {
                                                    ProcessState.Report("“下载数据包响应”报文长度错误！" + this.UpCmd.IsDownloadDataReply.ErrorCode);
                                                    blenghtFalg = true;
                                                    bcrcFalg = false;
                                                    bdataFalg = false;

                                                }
                                                else
                                                {
                                                    blenghtFalg = false;
                                                    bcrcFalg = false;
                                                    bdataFalg = false;
                                                }
                                            }

                                        }
                                        else if (this.UpCmd.IsDownloadDataReply.Basic == DataPacket.DataErrorBasicType.CRCError)
                                        {

                                            if (!bcrcFalg)
                                            {
                                                ProcessState.Report("“下载数据包响应”报文CRC错误！");
                                                blenghtFalg = false;
                                                bcrcFalg = true;
                                                bdataFalg = false;
                                            }
                                        }
                                        else
                                        {
                                            if (!bdataFalg)
                                            {
                                                ProcessState.Report("“下载数据包响应”报文数据内容错误！" + this.UpCmd.IsDownloadDataReply.ErrorCode);
                                                blenghtFalg = false;
                                                bcrcFalg = false;
                                                bdataFalg = true;
                                            }
                                        }

                                    }
                                }

                            }

                        }
                    }

                    // Reached after the slot loop even when it was cancelled; the finish exchange
                    // below then runs only without cancellation.
                    blenghtFalg = false;
                    bcrcFalg = false;
                    bdataFalg = false;


                    DiscardInBuffer();
                    // Finish frame with the same 100 ms first-byte wait and 200 ms silence window
                    // as in GetDeviceParam, resent until a valid finish reply.
                    while (!ct.IsCancellationRequested)
                    {
                        UpCmd.DatasIn = SendAndReceive(DownCmd.CreateFinishPacket(), 200, 300);


                        if (UpCmd.IsFinish.Basic == DataPacket.DataErrorBasicType.DataRight)
                        {
                            ProcessState.Report("升级完成");
                            break;

                        }
                        else
                        {
                            if (UpCmd.IsFinish.Basic == DataErrorBasicType.LenghtError)
                            {

                                if (!blenghtFalg)
                                {
                                    ProcessState.Report("“结束”报文长度错误！" + UpCmd.IsFinish.ErrorCode);
                                    blenghtFalg = true;
                                    bcrcFalg = false;
                                    bdataFalg = false;
                                }

                            }
                            else if (UpCmd.IsFinish.Basic == DataPacket.DataErrorBasicType.CRCError)
                            {

                                if (!bcrcFalg)
                                {
                                    ProcessState.Report("“结束”报文CRC错误！");
                                    blenghtFalg = false;
                                    bcrcFalg = true;
                                    bdataFalg = false;
                                }
                            }
                            else
                            {
                                if (!bdataFalg)
                                {
                                    ProcessState.Report("“结束”报文数据内容错误！" + UpCmd.IsFinish.ErrorCode);
                                    blenghtFalg = false;
                                    bcrcFalg = false;
                                    bdataFalg = true;
                                }
                            }
                        }
                    }


                    // Cancellation at any point after step one also arrives here, so the link is
                    // released and the result is null.
                    Dispose();

                    return null;


                }
                catch (Exception e)
                {
                    // Any exception, including slot refusals, closes the link, is reported as text
                    // and is thrown again to end the task.
                    Dispose();
                    ProcessState.Report(e.ToString());
                    throw e;
                }



            });
        }


        #endregion
        #region ------------辅助函数------------------

        /// <summary>
        /// Sends one frame and gathers the reply. ResponseDelay is the whole budget for the reply,
        /// of which ByteInterval is kept for gathering it, so the first-byte wait is ResponseDelay
        /// minus ByteInterval. Example with (200, 300): up to 100 ms for the first byte, then on
        /// serial gathering until 200 ms pass with no new byte; with no reply at all, the call
        /// returns an empty array after about 300 ms.
        /// </summary>
        private byte[] SendAndReceive(byte[] DataSend, int ByteInterval, int ResponseDelay)
        {
            if (isSerialPort)
            {

                byte[] TempDatasReceive = new byte[0];
                byte[] strdatas = new byte[0];

                //发送
                serialPort.Write(DataSend, 0, DataSend.Length);


                //发送完等待一段延时(规定时间内不回复认为错误，留下一部分交互时间，实时工作中需要150ms)
                DateTime mytime = DateTime.Now;
                TimeSpan SpanTime = DateTime.Now - mytime;
                // Spins until a first byte arrives or the first-byte wait ends; the gathering
                // below runs either way.
                while (SpanTime.TotalMilliseconds < ResponseDelay - ByteInterval)
                {
                    if (serialPort.BytesToRead > 0)
                        break;
                    SpanTime = DateTime.Now - mytime;
                }


                mytime = DateTime.Now;
                SpanTime = DateTime.Now - mytime;

                // Each chunk restarts the silence window, so a reply arriving in several chunks is
                // gathered in full.
                while (SpanTime.TotalMilliseconds < ByteInterval)
                {

                    if (serialPort.BytesToRead > 0)
                    {

                        // Reads exactly the count the driver reports queued and appends it.
                        strdatas = new byte[serialPort.BytesToRead];
                        serialPort.Read(strdatas, 0, strdatas.Length);
                        TempDatasReceive = BytesToolsHelper.MyContat(TempDatasReceive, strdatas);

                        mytime = DateTime.Now;

                    }

                    SpanTime = DateTime.Now - mytime;
                }

                return TempDatasReceive;
            }
            else
            {
                byte[] TempDatasReceive = new byte[0];
                byte[] strdatas = new byte[0];

                //发送
                _client.Send(DataSend, DataSend.Length, _endpoint);

                //发送完等待一段延时(规定时间内不回复认为错误，留下一部分交互时间，实时工作中需要150ms)
                DateTime mytime = DateTime.Now;
                TimeSpan SpanTime = DateTime.Now - mytime;
                // Network mode waits the same first-byte time but then reads at most one datagram;
                // ByteInterval is not used for gathering.
                while (SpanTime.TotalMilliseconds < ResponseDelay - ByteInterval)
                {
                    if (_client.Available > 0)
                    {

                        break;
                    }

                    SpanTime = DateTime.Now - mytime;
                }

                // With nothing waiting the call returns an empty array rather than blocking in
                // Receive.
                if (_client.Available > 0)
                {
                    strdatas = _client.Receive(ref _sender);
                    TempDatasReceive = BytesToolsHelper.MyContat(TempDatasReceive, strdatas);
                }


                return TempDatasReceive;
            }
        }

        /// <summary>
        ///  接受数据
        /// </summary>
        /// <param name="ByteInterval"></param>
        /// <returns></returns>
        private byte[] Receive(int ByteInterval)
        {
            // Gathers whatever arrives until ByteInterval ms pass with nothing new. Serial mode
            // waits even when nothing comes, returning an empty array after ByteInterval ms;
            // network mode never waits and returns one datagram if one is queued, otherwise an
            // empty array.
            if (isSerialPort)
            {
                byte[] temp = new byte[0];
                byte[] strdatas = new byte[0];

                //等待接受数据完成
                DateTime mytime = DateTime.Now;
                TimeSpan SpanTime = DateTime.Now - mytime;
                while (SpanTime.TotalMilliseconds < ByteInterval)
                {

                    if (serialPort.BytesToRead > 0)
                    {

                        strdatas = new byte[serialPort.BytesToRead];
                        serialPort.Read(strdatas, 0, strdatas.Length);
                        temp = BytesToolsHelper.MyContat(temp, strdatas);

                        mytime = DateTime.Now;

                    }

                    SpanTime = DateTime.Now - mytime;
                }
                return temp;
            }
            else
            {
                byte[] temp = new byte[0];
                byte[] strdatas = new byte[0];

                //等待接受数据完成
                if (_client.Available > 0)
                {
                    strdatas = _client.Receive(ref _sender);
                    temp = BytesToolsHelper.MyContat(temp, strdatas);
                }
                return temp;
            }


        }

        /// <summary>
        /// Serial reads into an array of Count bytes; the UDP branch ignores Count and returns one
        /// whole datagram, blocking until one arrives, so callers only call it after
        /// availableBuffer reported data.
        /// </summary>
        public byte[] Read(int Count)
        {
            byte[] temp = new byte[Count];

            if (isSerialPort)
                serialPort.Read(temp, 0, temp.Length);
            else
                temp = _client.Receive(ref _sender);
            return temp;

        }



        /// <summary>
        /// Writes one whole frame and does not wait for a reply; on the network it always goes to
        /// _endpoint.
        /// </summary>
        public void Send(byte[] datas)
        {
            if (isSerialPort)
                serialPort.Write(datas, 0, datas.Length);
            else
                _client.Send(datas, datas.Length, _endpoint);
        }

        /// <summary>
        /// Must run before any other helper in a task, since DiscardInBuffer, Send and
        /// availableBuffer use the objects it creates.
        /// </summary>
        private void Open()
        {
            if (isSerialPort)
            {
                // Replaces whatever serialPort held, including the unopened instance from
                // SetInterface; SerialPort.Open throws if the port is missing or in use, and the
                // task's catch handles that.
                this.serialPort = new SerialPort(Com, 115200, Parity.None, 8, StopBits.One);
                this.serialPort.Open();
            }
            else
            {
                _client?.Close();
                // Binding to port 0 lets the system pick a free local port. The number is read
                // back by stripping the wildcard prefix from the endpoint text (text ending in
                // :53211 gives 53211), the socket is closed, and a new one is bound to that same
                // port.
                _client = new UdpClient(new IPEndPoint(IPAddress.Any, 0));

                //通过端口，该类可发送数据到任意 IP 地址
                //在发数据之前，通过获取的本机随机端口号
                int port = Convert.ToInt32(_client.Client.LocalEndPoint.ToString().Replace("0.0.0.0:", ""));
                // Closing frees the port so the following constructor can bind it again.
                _client.Close();
                _client = null;
                //获取到随机端口后，再重写打开该端口
                _client = new UdpClient(new IPEndPoint(IPAddress.Any, port));
            }


        }
        /// <summary>
        /// Serial mode drops the driver's input buffer; network mode reads and throws away every
        /// queued datagram until none remain.
        /// </summary>
        private void DiscardInBuffer()
        {
            if (isSerialPort)
                serialPort?.DiscardInBuffer();
            else
                while (_client.Available > 0)
                {
                    // Receive only runs while data is queued, so the drain never blocks.
                    _client.Receive(ref _sender);


                }
        }

        /// <summary>
        /// Bytes waiting on the active link; callers compare it with 0 or 1, and the gathering
        /// loops size their Read calls from it.
        /// </summary>
        private int availableBuffer()
        {
            if (isSerialPort)
                return this.serialPort.BytesToRead;
            else
                return this._client.Available;
        }

        /// <summary>
        /// Releases both transports: serialPort is disposed but kept, _client is closed and set to
        /// null. Open creates new ones, so Dispose at the end of a task leaves the instance usable
        /// for a later task.
        /// </summary>
        public void Dispose()
        {
            if (serialPort != null)
                serialPort.Dispose();
            if (_client != null)
            {
                _client.Close();
                _client = null;
            }
        }


        #endregion

    }
}
