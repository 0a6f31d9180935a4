/*
 * Serial-port console for a device on one COM port. It polls the device on a dispatcher timer,
 * decodes its reply frames into fields, shows them in the window and sends one-shot setting and
 * control commands that the Set buttons queue. Window_Loaded fills the option boxes and starts a
 * 500 ms clock timer and a receive thread. ComReceive queues raw chunks, and ComRec joins them
 * into frames split by a 100 ms silence, checks each with an 8-bit sum or a CRC-16 and decodes it
 * on the dispatcher into shared fields that MPPT_Display and NBQ_Display render. On each tick Send
 * builds one hex frame, either a poll or the command held in Send_Set_Command, and starts ComSend
 * on a new thread to write it. Sending needs an open port and RunStopStaus set, and the three mode
 * check boxes choose sum-checked, CRC-checked or fixed frames.
 */
using System.IO.Ports;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Security.Permissions;
using System.Windows.Threading;
using System;
using System.ComponentModel;
using System.Timers;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;
using System.Windows.Automation;


namespace WPF_TSET
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Row type for every option combo box in the window. Each list fills only the pair of
        /// properties that its box names as DisplayMemberPath and SelectedValuePath and leaves the
        /// rest null. All values are strings, so selected values are compared with strings such as
        /// "9600" or "0".
        /// </summary>
        public class customer
        {
            /// <summary>
            /// Port name that AvailableComCbobox both shows and returns. GetPort points the box at
            /// com1 for a moment while it refills the list.
            /// </summary>
            public string com { get; set; }
            public string com1 { get; set; }
            public string BaudRate { get; set; }   //波特率
            public string Parity { get; set; }     //校验位
            /// <summary>
            /// Holds the Parity enum number as text. openBtn_Click converts it with Convert.ToInt32
            /// and casts it, so "2" becomes Parity.Even.
            /// </summary>
            public string ParityValue { get; set; }//校验值
            public string Dbits { get; set; }      //数据位
            public string Sbits { get; set; }      //停止位

            public string EDGL_KW { get; set; }     //额定功率
            public string EDGL_Value { get; set; }  //额定功率值
            public string DCSL_PCS { get; set; }    //电池数量
            public string CDXZ_A { get; set; }      //充电限值
            public string CDXZ_Value { get; set; }  //充电限值
            public string XJSL_Num { get; set; }    //下级数量
            public string ZLSL_Num { get; set; }    //组联数量
            public string EDDC_V { get; set; }      //额定电池
            public string EDDC_Value { get; set; }  //额定电池
            public string BJDZ_Num { get; set; }    //备机地址
            public string BTL_bps { get; set; }     //波特率
            public string BTL_Value { get; set; }   //波特率
            public string Z_Buad_Rate_Type { get; set; }
            public string Z_Buad_Rate_Type_Value { get; set; }
            public string MPPT_Battery_Type { get; set; }        //电池
            public string MPPT_Battery_Type_Value { get; set; }  //电池
            public string MPPT_SBFS_Type { get; set; }        //识别方式
            public string MPPT_SBFS_Value { get; set; }  //识别方式
            public string MPPT_SCKZ_Type { get; set; }        //输出控制
            public string MPPT_SCKZ_Value { get; set; }  //输出控制

            public string NBQ_GZMS_Type { get; set; }        //工作模式
            public string NBQ_GZMS_Value { get; set; }  //工作模式
            public string NBQ_CDMS_Type { get; set; }        //充电模式
            public string NBQ_CDMS_Value { get; set; }  //充电模式
            public string NBQ_DJMS_Type { get; set; }        //待机模式
            public string NBQ_DJMS_Value { get; set; }  //待机模式
            public string NBQ_WRZS_Type { get; set; }        //无人值守
            public string NBQ_WRZS_Value { get; set; }  //无人值守


        }
        
        /// <summary>
        /// Names from SerialPort.GetPortNames, read at load and again by each GetPort call.
        /// </summary>
        private string[] ports = null;
        //串口定义
        private SerialPort ComPort = new SerialPort();
        
        /// <summary>
        /// Toggled by stopRecBtn_Click. While it is false, ComReceive discards the driver's input
        /// buffer instead of queueing it, so replies that arrive during a pause are lost rather
        /// than decoded later.
        /// </summary>
        private bool recStaus = true;
        /// <summary>
        /// Decides whether openBtn_Click opens or closes the port. It is set after a successful
        /// Open and cleared by SetAfterClose.
        /// </summary>
        private bool ComPortIsOpen = false;//串口状态
        /// <summary>
        /// Set by ComReceive for the length of one read. The close paths pump the dispatcher until
        /// it is false, so the port is not closed under a running read.
        /// </summary>
        private bool Listening = false;
        /// <summary>
        /// Raised before a close. ComReceive returns at once while it is set, so no new read starts
        /// after the close path begins waiting for Listening.
        /// </summary>
        private bool WaitClose = false;
        
        
        /// <summary>
        /// Backing list for AvailableComCbobox, cleared and refilled by GetPort.
        /// </summary>
        IList<customer> comList = new List<customer>();
        //串口数据发送定时计数器
        System.Windows.Threading.DispatcherTimer autoSendTick = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Gate for Send. While it is false, timer ticks and the send button build and send
        /// nothing. RunStopBtn_Click toggles it and SetAfterClose clears it.
        /// </summary>
        bool RunStopStaus = false;


        uint crc_ret;
        /// <summary>
        /// Stays 0 until the first decoded frame, then becomes 1. MPPT_Display copies the read
        /// parameters into the setting boxes while it is 1 and then sets it to 3, so the copy
        /// happens once and later frames do not overwrite what the user types.
        /// </summary>
        uint MPPT_RTX_Mark1=0;
        /// <summary>
        /// Goes from 0 to 1 on an 0xA2 frame and from 1 to 2 on a later 0xA3 frame. NBQ_Display
        /// copies the inverter parameters into the setting boxes at 2 and moves it to 3. An 0xA3
        /// frame seen first does not advance it.
        /// </summary>
        uint NBQ_RTX_Mark=0;
        /// <summary>
        /// Flips on each accepted frame to alternate the red and green LED images, so the indicator
        /// changes once per valid reply.
        /// </summary>
        uint Run_Mark=0;

        /// <summary>
        /// Four on/off times stored as four digit bytes each: hour tens, hour units, minute tens
        /// and minute units. The order is time 1 on, time 1 off, time 2 on, time 2 off.
        /// MPPT_Display joins each group as HH:MM, so bytes 1,3,0,5 show as 13:05.
        /// </summary>
        byte[] MPPT_Time_Control=new byte[16];

        /// <summary>
        /// Step of the baud-rate command 222. Its button sets it to 1, Send advances it through 2,
        /// 3 and 4, and then it is 0 for the final switch to the chosen rate.
        /// </summary>
        uint Z_Buad_Rate_Count=0;

        //数据解析
        private uint  MPPT_State_Run;
        /// <summary>
        /// Charge status bits. When bit 0x01 (charging) is set, the first set bit from 0x02 to 0x20
        /// picks the stage. When it is clear, 0x40 and 0x80 name the reason charging stopped. Bit
        /// 0x40 also decides which command the charge button queues.
        /// </summary>
        private uint  MPPT_State_Charge;
        /// <summary>
        /// Bits 0x10 and 0x20 are shown as faults when the run byte is 0. Bit 0x02 drives the load
        /// state, the DC output button label and its command, and bit 0x04 drives the second output
        /// state.
        /// </summary>
        private uint  MPPT_State_Control;

        /// <summary>
        /// Decoded readings are plain fields. The dispatcher callback in ComRec writes them and
        /// MPPT_Display reads them on that same thread.
        /// </summary>
        private float MPPT_PV_Voltage=0;
        private float MPPT_Battrey_Voltage=0;
        private float MPPT_Charge_Current=0;

        /// <summary>
        /// Computed in MPPT_Display as battery voltage times charge current, not read from any
        /// frame.
        /// </summary>
        private float MPPT_Power=0;


        /// <summary>
        /// Codes 1 to 3 pick a range label in MPPT_Display. Any other code leaves the label as it
        /// was.
        /// </summary>
        private uint MPPT_Voltage_Range;
        private uint  MPPT_P_Battrey_Type;
        private uint  MPPT_P_Battrey_ID;
        private uint  MPPT_P_Battrey_Number;
        private uint  MPPT_P_Load_Mode;
        private uint  MPPT_P_Address;
        /// <summary>
        /// Code 1 to 4 for 1200, 2400, 4800 or 9600, the same numbering used by the Z_Buad_Rate box
        /// and command 222.
        /// </summary>
        private uint  MPPT_P_Baud_Rate;
        

        /// <summary>
        /// Voltage and current parameters arrive as big-endian 16-bit counts of hundredths. Bytes
        /// 0x05 0xA0 give 1440, which is 14.40.
        /// </summary>
        private float MPPT_P_Rated_Voltage;
        private float MPPT_P_EQ_Voltage;
        private float MPPT_P_Float_Voltage;
        private float MPPT_P_Discharge_Voltage;
        
        private float MPPT_P_Board_Current_Max;
        private float MPPT_P_Set_Current_Max;
        private float MPPT_P_Run_Current_Max;

        /// <summary>
        /// Bit 0x01 enables time control 1 and bit 0x02 enables time control 2. Command 18 writes
        /// the same two bits from the check boxes.
        /// </summary>
        private uint  MPPT_P_Time_Mark;
        private uint  MPPT_P_Type_Mark;

        private float MPPT_P_Discharge_Recovery;
        private float MPPT_P_Battrey_Over_Voltage;
        private float MPPT_P_Battrey_Over_Recovery;

        /// <summary>
        /// Light-control voltages and delays are whole 16-bit numbers with no scaling, and commands
        /// 41 to 44 send them back unscaled.
        /// </summary>
        private float  MPPT_P_PV_ON_Voltage;
        private float  MPPT_P_PV_OFF_Voltage;

        private float MPPT_P_PV_ON_Delay;
        private float MPPT_P_PV_OFF_Delay;
		
        //时控1开启时间
		private float MPPT_P_ON_Time1;
        //时控1关闭时间
		private float MPPT_P_OFF_Time1;
        //时控二开启时
		private float MPPT_P_ON_Time2;
        //时控二关闭时间
		private float MPPT_P_OFF_Time2;


        /// <summary>
        /// Raw 16-bit temperature words. MPPT_Display treats values above 4096 as flagged: it
        /// subtracts 4096, divides by 10 and adds a trailing minus in red. Temperature returns
        /// values in the same 4096-offset form.
        /// </summary>
        private float MPPT_TEP_INT;
        private float MPPT_TEP_EXT;
        /// <summary>
        /// 32-bit big-endian counters built from four bytes, shown divided by 1000 with three
        /// decimals.
        /// </summary>
        private float MPPT_RFDL;
        private float MPPT_ZFDL;

        private float MPPT_EDGL;                //额定功率
        private float MPPT_FDGL;
        //逆变机参数
        private uint NBQ_P_Battery_Number;
        /// <summary>
        /// Inverter mode flags are shown as one label for 0 and another for any other value. The
        /// matching set commands send the combo box index.
        /// </summary>
        private uint NBQ_P_Work_Mode;
        private uint NBQ_P_Charge_Mode;
        private uint NBQ_P_Standby_Mode;
        private uint NBQ_P_AutoRestore_Mode;
        private float NBQ_P_Float_Voltage;
        private float NBQ_P_Discharge_Voltage;
        private float NBQ_P_Discharge_Recovery;
        private float NBQ_P_AutoRestore_Voltage;
        /// <summary>
        /// Single-byte values shown as whole numbers. Commands 147 and 114 write them back, and 114
        /// is capped at 99.
        /// </summary>
        private uint NBQ_P_Charge_Current_Percent;
        private uint NBQ_P_Charge_AD_Limit;

        /// <summary>
        /// Inverter readings from the 0xA3 frame. Voltages are in hundredths, while frequency,
        /// capacity and temperature are single bytes.
        /// </summary>
        private float NBQ_Input_Voltage;
        private float NBQ_Output_Voltage;
        private uint  NBQ_Frequency;
        private float NBQ_Battery_Voltage;
        private float NBQ_Battery_Capacity_Percentage;
        private float NBQ_Load_Current;
        private float NBQ_Load_Capacity_Percentage;
        private float NBQ_Tep;
        
        /// <summary>
        /// Codes 1 to 9 select a text in NBQ_Display. Zero and any other value show the no-fault
        /// text.
        /// </summary>
        private uint NBQ_ERR_Code;
        private uint NBQ_State1;
        private uint NBQ_State2;

        /// <summary>
        /// Power rating in tenths, held in one byte. A value of 35 shows as 3.5, and command 112
        /// sends the box value times 10, capped at 255.
        /// </summary>
        private uint NBQ_P_Power_Rating;


        private float NBQ_FZGL;                 //负载功率




        //串口数据发送定时计数器
        int Send_Set_Command=0;
        /// <summary>
        /// Alternates between 0 and 1, so CRC-mode polls request the 0xA2 parameter frame and the
        /// 0xA3 status frame in turn.
        /// </summary>
        int SYS_Send_Count=0;
        /// <summary>
        /// Thread that each Send call creates to run ComSend for the frame it just built.
        /// </summary>
        static Thread _ComSend;
        //串口数据发送定时计数器
        int Send_Count = 0;

        /// <summary>
        /// Last wall-clock second seen by t1_on. A different value means a new second has begun.
        /// </summary>
        private int Second_Bak = 0;
        /// <summary>
        /// Seconds counted while running. RunStopBtn_Click resets it on start, and t1_on shows it
        /// as hours, minutes and seconds.
        /// </summary>
        private int Second_Count = 0;

        //定义接收数据队列
        // ComReceive enqueues on the serial event thread while ComRec dequeues on its own thread,
        // so the queue is a synchronized wrapper.
        Queue recQueue = Queue.Synchronized(new Queue());
        
        //发送数据时打包数据结构体
        private struct SendSetStr {
            /// <summary>
            /// Frame text for ComSend: hex digits when SendSetMode is true, otherwise characters
            /// encoded as they are.
            /// </summary>
            public string SendSetData;
            /// <summary>
            /// Copied from sendModeCheck. Only true selects hex parsing, so false and null both
            /// send the characters.
            /// </summary>
            public bool? SendSetMode;
        }
        /// <summary>
        /// One shared value that Send writes on the dispatcher and ComSend reads on its own thread.
        /// ComSend reads this field, not the object passed to Start.
        /// </summary>
        SendSetStr SendSet;

        private object frame;

        /// <summary>
        /// Only loads the XAML. All port, timer and thread setup waits for Window_Loaded.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once when the window loads and puts the program into its working state: clock
        /// timer, port list, option boxes with defaults, port timeouts and buffers, the receive
        /// handler, the auto-send tick handler and the receive thread. The handlers are attached
        /// after the defaults are set, and the port itself is not opened here.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // This timer raises Elapsed on a thread-pool thread, which is why t1_on reaches the
            // controls through UIAction.
            System.Timers.Timer t1_on_Timer = new System.Timers.Timer(500);   //实例化Timer类，设置间隔时间为500毫秒；   

            t1_on_Timer.Elapsed += new System.Timers.ElapsedEventHandler(t1_on);  //到达时间的时候执行事件；   

            t1_on_Timer.AutoReset = true;   //设置是执行一次（false）还是一直执行(true)；   

            t1_on_Timer.Enabled = true;     //是否执行System.Timers.Timer.Elapsed事件；
            
            //默认选中自动发送
            autoSendCheck.IsChecked = true;
            
            // Run/stop stays disabled until a port opens, which keeps Send from running without a
            // port.
            RunStopBtn.IsEnabled = false;

            //获取计算机串口号列表
            ports = SerialPort.GetPortNames();
           
            //初始化端口号
            if (ports.Length > 0)
            {
                // Each port name becomes a row whose com property is both shown and returned.
                for (var i = 0; i < ports.Length; i++)
                {
                    comList.Add(new customer() { com = ports[i] });
                }
                AvailableComCbobox.ItemsSource = comList;
                AvailableComCbobox.DisplayMemberPath = "com";
                AvailableComCbobox.SelectedValuePath = "com";
                // The first port is preselected here. GetPort later refills the list without
                // selecting one.
                AvailableComCbobox.SelectedValue = ports[0];
            }
            else
            {
                // With no port the box stays empty, and openBtn_Click refuses to open until a port
                // is selected.
                MessageBox.Show("无可用串口");
            }

            //波特率
            IList<customer> rateList = new List<customer>();
            // The rates are shown and returned as strings. openBtn_Click converts the selected one
            // with Convert.ToInt32.
            rateList.Add(new customer() { BaudRate = "1200" });
            rateList.Add(new customer() { BaudRate = "2400" });
            rateList.Add(new customer() { BaudRate = "4800" });
            rateList.Add(new customer() { BaudRate = "9600" });
            rateList.Add(new customer() { BaudRate = "14400" });
            rateList.Add(new customer() { BaudRate = "19200" });
            rateList.Add(new customer() { BaudRate = "28800" });
            rateList.Add(new customer() { BaudRate = "38400" });
            rateList.Add(new customer() { BaudRate = "57600" });
            rateList.Add(new customer() { BaudRate = "115200" });
            rateList.Add(new customer() { BaudRate = "256000" });
            RateListCbobox.ItemsSource = rateList;
            RateListCbobox.DisplayMemberPath = "BaudRate";
            RateListCbobox.SelectedValuePath = "BaudRate";

            //校验位
            IList<customer> parityList = new List<customer>();
            // ParityValue follows the order of the Parity enum, None 0 to Space 4, so the cast in
            // openBtn_Click picks the matching member.
            parityList.Add(new customer() { Parity = "None", ParityValue = "0" });
            parityList.Add(new customer() { Parity = "Odd", ParityValue = "1" });
            parityList.Add(new customer() { Parity = "Even", ParityValue = "2" });
            parityList.Add(new customer() { Parity = "Mark", ParityValue = "3" });
            parityList.Add(new customer() { Parity = "Space", ParityValue = "4" });
            ParityComCbobox.ItemsSource = parityList;
            ParityComCbobox.DisplayMemberPath = "Parity";
            ParityComCbobox.SelectedValuePath = "ParityValue";

            //数据位
            IList<customer> dataBitsList = new List<customer>();
            dataBitsList.Add(new customer() { Dbits = "8" });
            dataBitsList.Add(new customer() { Dbits = "7" });
            dataBitsList.Add(new customer() { Dbits = "6" });
            DataBitsCbobox.ItemsSource = dataBitsList;
            DataBitsCbobox.SelectedValuePath = "Dbits";
            DataBitsCbobox.DisplayMemberPath = "Dbits";

            //停止位
            IList<customer> stopBitsList = new List<customer>();
            // The 1.5 entry cannot be cast straight to StopBits, so openBtn_Click maps it to
            // OnePointFive.
            stopBitsList.Add(new customer() { Sbits = "1" });
            stopBitsList.Add(new customer() { Sbits = "1.5" });
            stopBitsList.Add(new customer() { Sbits = "2" });
            StopBitsCbobox.ItemsSource = stopBitsList;
            StopBitsCbobox.SelectedValuePath = "Sbits";
            StopBitsCbobox.DisplayMemberPath = "Sbits";


            //按照默认值进行设置
            RateListCbobox.SelectedValue = "9600";
            ParityComCbobox.SelectedValue = "0";
            DataBitsCbobox.SelectedValue = "8";
            StopBitsCbobox.SelectedValue = "1";

            // Reads and writes give up after 8 seconds. A timed-out write throws inside ComSend
            // and lands in its catch.
            ComPort.ReadTimeout = 8000;
            ComPort.WriteTimeout = 8000;
            // Driver buffers of 1024 bytes each. ComRec keeps at most 512 bytes of one frame.
            ComPort.ReadBufferSize = 1024;
            ComPort.WriteBufferSize = 1024;

            //默认选中字符发送
            sendModeCheck.IsChecked = true;
            recModeCheck.IsChecked = true;

            //CSQ参数初始
            CSSZ_comboBox_Init();

            // ComReceive runs on a serial-port worker thread, not the dispatcher, which is why it
            // only queues bytes.
            ComPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(ComReceive);
            // The tick handler is attached now, but the timer starts only when the port opens or
            // when the send button is pressed with auto send on.
            autoSendTick.Tick += new EventHandler(autoSend);

            // The receive thread loops forever and is not marked as background, so it keeps the
            // process alive until Window_Closed calls Environment.Exit.
            Thread recThread = new Thread(ComRec);
            recThread.Start();
        }

        //程序推出时的操作
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //提示是否确定结束程序运行
            MessageBoxResult result = MessageBox.Show("确认是否要退出？", "退出", MessageBoxButton.YesNo);
            // Answering No cancels the close, so Window_Closed and the shutdown are skipped.
            if (result == MessageBoxResult.No)
            {
                e.Cancel = true;
            }
        }

        //窗口推出后的处理
        private void Window_Closed(object sender, EventArgs e)
        {
            //彻底结束程序运行
            Application.Current.Shutdown();
            // Environment.Exit also ends the endless receive thread, which Shutdown alone leaves
            // running.
            Environment.Exit(0);

        }


        /// <summary>
        /// Moves whatever bytes the driver holds into recQueue, one array per event. It does not
        /// look for frame edges; ComRec finds those by timing.
        /// </summary>
        private void ComReceive(object sender, SerialDataReceivedEventArgs e)
        {
            if (WaitClose) return;
            Listening = true;//开始处理，关闭串口须等到处理完
            // The 10 ms pause lets more of a frame arrive, so one event tends to pick up a larger
            // chunk.
            Thread.Sleep(10);
            if (recStaus)
            {
                try
                {
                    
                    // BytesToRead is read once, and bytes arriving after this line wait for the
                    // next event. A count of zero queues an empty array, which ComRec still counts
                    // as activity.
                    byte[] TBuff = new byte[ComPort.BytesToRead];
                    ComPort.Read(TBuff, 0, TBuff.Length);
                    recQueue.Enqueue(TBuff);
                }
                catch
                {
                    // A read failure is reported on the dispatcher. A closed port is handled as a
                    // lost port, and anything else as an unknown error.
                    UIAction(() =>
                    {
                        if (!ComPort.IsOpen)
                        {
                            SetComLose();//串口丢失处理
                        }
                        else
                        {
                            MessageBox.Show("无法接收数据，原因未知！");
                        }
                    });
                }
            }
            else
            {
                // While receiving is paused, incoming bytes are dropped here.
                ComPort.DiscardInBuffer();
            }
            // Cleared on every path, including after a caught error, so the close loops waiting on
            // it can finish.
            Listening = false;//处理完毕，可以关闭串口
        }


        /// <summary>
        /// Runs on its own thread for the life of the process. It appends queued chunks to recbuf.
        /// Once the queue has been empty for more than 100 ms after the last chunk, it treats
        /// everything gathered as one frame, checks it and decodes it. A frame that fails every
        /// check is dropped.
        /// </summary>
        private void ComRec()
        {
            int lasttick = 0;
            // Bytes past the 512th are dropped until the frame is handled and RecIndex is cleared.
            byte[] recbuf = new byte[512];
            int RecIndex = 0;
            bool NotempyRec = false;


            while (true)
            {
                if (recQueue.Count > 0)
                {
                    byte[] temp = (byte[])recQueue.Dequeue();
                    foreach (byte item in temp)
                    {
                        if (RecIndex < recbuf.Length)
                        {
                            recbuf[RecIndex++] = item;
                        }
                    }
                    lasttick = System.Environment.TickCount;
                    NotempyRec = true;
                }
                else
                {
                    // The end of a frame is a gap of more than 100 ms since the last chunk while
                    // bytes are held. While bytes are held the loop does not sleep, so the gap is
                    // noticed soon after it passes.
                    if (System.Environment.TickCount - lasttick > 100 & NotempyRec)
                    {
                        int tempCRC = 0;
                        int sumIndex = 0;
                        // The sum covers every byte but the last, which leaves sumIndex at
                        // RecIndex-1, the position of the checksum byte. Bytes 01 B1 02 sum to
                        // 0xB4, so a frame 01 B1 02 B4 passes.
                        for (; sumIndex < (RecIndex - 1); sumIndex++)
                        {
                            tempCRC += recbuf[sumIndex];
                        }
                        // Only the low 8 bits are compared, so a sum of 0x1A3 checks against 0xA3.
                        byte bCRC = (byte)(tempCRC % 256);
                        // Decoding touches controls, so it runs on the dispatcher. This thread
                        // waits for it, so no new chunk reaches recbuf while the frame is read.
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            // The device address is read from the text box on each frame and
                            // truncated to a whole number. It must be 0 to 255 to match the single
                            // address byte. A box that holds no number gives 256 and matches no
                            // frame.
                            if(!double.TryParse(CS_ADD_TextBox.Text,out double d_TEXT)) d_TEXT=256;
                            uint Device_ADD=(uint)d_TEXT;
                            // The sum-checked 0xB1 reply needs more than 83 bytes, because its
                            // highest field, the last time-control byte, is at 68+15=83. It also
                            // needs the right address and checksum.
                            if (RecIndex > 83 && recbuf[0] == Device_ADD  && recbuf[1] == 0xB1
                                && recbuf[sumIndex] == bCRC)
                            {
                                // 0xB1 layout: status bytes at 3 to 5, parameter bytes at 7 to 13,
                                // 16-bit values in big-endian pairs from 16, readings from 30 and
                                // time digits from 68. Byte 6 and pairs such as 38-39 and 42-43
                                // are not read.
                                MPPT_State_Run = recbuf[3];
                                MPPT_State_Charge = recbuf[4];
                                MPPT_State_Control = recbuf[5];
                                
                                MPPT_Voltage_Range = recbuf[7];
                                MPPT_P_Battrey_Type = recbuf[8];
                                MPPT_P_Battrey_ID = recbuf[9];
                                MPPT_P_Battrey_Number = recbuf[10];
                                MPPT_P_Load_Mode = recbuf[11];
                                MPPT_P_Address = recbuf[12];
                                MPPT_P_Baud_Rate = recbuf[13];
                                // Pairs are high byte first. Bytes 0x05 0xA0 give 1440, shown as
                                // 14.40.
                                MPPT_P_Rated_Voltage = (recbuf[16] * 256 + recbuf[17]) / 100.0f;
                                MPPT_P_EQ_Voltage = (recbuf[18] * 256 + recbuf[19]) / 100.0f;
                                MPPT_P_Float_Voltage = (recbuf[20] * 256 + recbuf[21]) / 100.0f;
                                MPPT_P_Discharge_Voltage = (recbuf[22] * 256 + recbuf[23]) / 100.0f;
                                MPPT_P_Board_Current_Max = (recbuf[24] * 256 + recbuf[25]) / 100.0f;
                                MPPT_P_Set_Current_Max = (recbuf[26] * 256 + recbuf[27]) / 100.0f;
                                MPPT_P_Run_Current_Max = (recbuf[28] * 256 + recbuf[29]) / 100.0f;
                                
                                // PV voltage is in tenths, not hundredths: 0x04 0xD2 gives 1234,
                                // which is 123.4.
                                MPPT_PV_Voltage = (recbuf[30] * 256 + recbuf[31]) / 10.0f;
                                MPPT_Battrey_Voltage = (recbuf[32] * 256 + recbuf[33]) / 100.0f;
                                MPPT_Charge_Current = (recbuf[34] * 256 + recbuf[35]) / 100.0f;
                                
                                // Temperatures stay raw here. MPPT_Display applies the 4096 offset
                                // and the division by 10.
                                MPPT_TEP_INT = recbuf[36] * 256 + recbuf[37];
                                MPPT_TEP_EXT = recbuf[40] * 256 + recbuf[41];
                                // Four bytes, most significant first: 00 01 86 A0 give 100000,
                                // which shows as 100.000.
                                MPPT_RFDL = recbuf[44] * 0x1000000 + (recbuf[45] * 0x10000) + (recbuf[46] * 0x100) + recbuf[47];
                                MPPT_ZFDL = recbuf[48] * 0x1000000 + (recbuf[49] * 0x10000) + (recbuf[50] * 0x100) + recbuf[51];

                                MPPT_P_Time_Mark = recbuf[53];
                                MPPT_P_Discharge_Recovery = (recbuf[54]* 256 + recbuf[55]) / 100.0f;
                                MPPT_P_Battrey_Over_Voltage = (recbuf[56] * 256 + recbuf[57]) / 100.0f;
                                MPPT_P_Battrey_Over_Recovery = (recbuf[58] * 256 + recbuf[59]) / 100.0f;

                                MPPT_P_Type_Mark = recbuf[52];

                                MPPT_P_PV_ON_Voltage = recbuf[60] * 256 + recbuf[61];
                                MPPT_P_PV_OFF_Voltage  = recbuf[62] * 256 + recbuf[63];

                                MPPT_P_PV_ON_Delay = recbuf[64] * 256 + recbuf[65];
                                MPPT_P_PV_OFF_Delay  = recbuf[66] * 256 + recbuf[67];

                                for (int i=0;i<MPPT_Time_Control.Length;i++)
                                {
                                    MPPT_Time_Control[i]=recbuf[68+i];
                                }

                                // The LED flips on each accepted frame, so a steady stream of
                                // replies makes it blink.
                                if (Run_Mark !=0)
                                {
                                    Run_LED_Image.Source = new BitmapImage(new Uri("image\\LED_R.png", UriKind.Relative));
                                    Run_Mark =0;
                                }
                                else
                                {
                                    Run_LED_Image.Source = new BitmapImage(new Uri("image\\LED_G.png", UriKind.Relative));
                                    Run_Mark =1;
                                }
                                // The first decoded frame arms the one-time copy of parameters
                                // into the setting boxes.
                                if (MPPT_RTX_Mark1==0) MPPT_RTX_Mark1=1;
                                MPPT_Display();
                            }
                            else if (RecIndex >= 2)
                            {
                                // CRC frames end with the CRC low byte and then the high byte, so
                                // the last byte is the high half. Ending bytes 34 12 give 0x1234.
                                int CRCData=recbuf[RecIndex-1]*256+recbuf[RecIndex-2];
                                // The CRC covers every byte before the two CRC bytes.
                                int CRC16 =CRC16_Check(recbuf,RecIndex-2);
                                if(recbuf[0] == Device_ADD  
                                && CRCData == CRC16)    
                                 {
                                    if (Run_Mark !=0)
                                    {
                                        Run_LED_Image.Source = new BitmapImage(new Uri("image\\LED_R.png", UriKind.Relative));
                                        Run_Mark =0;
                                    }
                                    else
                                    {
                                        Run_LED_Image.Source = new BitmapImage(new Uri("image\\LED_G.png", UriKind.Relative));
                                        Run_Mark =1;
                                    }
                                    // The function code in byte 1 picks the layout, and byte 2
                                    // must be 1. Other codes still pass the CRC and blink the LED,
                                    // and the display methods then run with the fields as they
                                    // already are.
                                    switch (recbuf[1])
                                    {
                                        case 0xA2:
                                        // The 0xA2 parameter frame must reach byte 78, the last
                                        // inverter parameter. It arms both one-time copies, and
                                        // for the inverter it is the first of two steps.
                                        if (recbuf[2]==1 && RecIndex > 78)
                                        {
                                            if(NBQ_RTX_Mark==0)  NBQ_RTX_Mark=1;
                                            if(MPPT_RTX_Mark1==0)  MPPT_RTX_Mark1=1;
                                            // In this layout the voltage range sits at byte 55,
                                            // after the time-control digits at 39 to 54.
                                            MPPT_Voltage_Range = recbuf[55];
                                            MPPT_P_Battrey_Type = recbuf[3];
                                            MPPT_P_Battrey_ID = recbuf[4];
                                            MPPT_P_Battrey_Number = recbuf[5];
                                            MPPT_P_Load_Mode = recbuf[6];
                                            MPPT_P_Address = recbuf[7];
                                            MPPT_P_Baud_Rate = recbuf[8];
                                            MPPT_P_Rated_Voltage = (recbuf[9] * 256 + recbuf[10]) / 100.0f;
                                            MPPT_P_EQ_Voltage = (recbuf[11] * 256 + recbuf[12]) / 100.0f;
                                            MPPT_P_Float_Voltage = (recbuf[13] * 256 + recbuf[14]) / 100.0f;
                                            MPPT_P_Discharge_Voltage = (recbuf[15] * 256 + recbuf[16]) / 100.0f;
                                            MPPT_P_Board_Current_Max = (recbuf[17] * 256 + recbuf[18]) / 100.0f;
                                            MPPT_P_Set_Current_Max = (recbuf[19] * 256 + recbuf[20]) / 100.0f;
                                            MPPT_P_Run_Current_Max = (recbuf[21] * 256 + recbuf[22]) / 100.0f;

                                            MPPT_P_Type_Mark = recbuf[23];
                                            MPPT_P_Time_Mark = recbuf[24];

                                            MPPT_P_Discharge_Recovery = (recbuf[25] * 256 + recbuf[26]) / 100.0f;
                                            MPPT_P_Battrey_Over_Voltage = (recbuf[27] * 256 + recbuf[28]) / 100.0f;
                                            MPPT_P_Battrey_Over_Recovery = (recbuf[29] * 256 + recbuf[30]) / 100.0f;

                                            MPPT_P_PV_ON_Voltage = recbuf[31] * 256 + recbuf[32];
                                            MPPT_P_PV_OFF_Voltage  = recbuf[33] * 256 + recbuf[34];

                                            MPPT_P_PV_ON_Delay = recbuf[35] * 256 + recbuf[36];
                                            MPPT_P_PV_OFF_Delay  = recbuf[37] * 256 + recbuf[38];

                                            for (int i=0;i<MPPT_Time_Control.Length;i++)
                                            {
                                                MPPT_Time_Control[i]=recbuf[39+i];
                                            }

                                            //逆变机参数
                                            NBQ_P_Power_Rating = recbuf[63];
                                            NBQ_P_Battery_Number = recbuf[64];
                                            NBQ_P_Work_Mode = recbuf[65];
                                            NBQ_P_Charge_Mode = recbuf[66];
                                            NBQ_P_Standby_Mode = recbuf[67];
                                            NBQ_P_AutoRestore_Mode = recbuf[68];
                                            NBQ_P_Float_Voltage= (recbuf[69] * 256 + recbuf[70]) / 100.0f;
                                            NBQ_P_Discharge_Voltage = (recbuf[71] * 256 + recbuf[72]) / 100.0f;
                                            NBQ_P_Discharge_Recovery = (recbuf[73] * 256 + recbuf[74]) / 100.0f;
                                            NBQ_P_AutoRestore_Voltage = (recbuf[75] * 256 + recbuf[76]) / 100.0f;
                                            NBQ_P_Charge_Current_Percent = recbuf[77];
                                            NBQ_P_Charge_AD_Limit = recbuf[78];
                                        }
                                        break;
                                        case 0xA3:
                                        // The 0xA3 status frame must reach byte 54, the low byte
                                        // of the load power.
                                        if (recbuf[2]==1 && RecIndex > 54)
                                        {
                                            // Advances only after an 0xA2 frame has been decoded,
                                            // so the inverter setting boxes are filled once both
                                            // parameters and status have arrived.
                                            if(NBQ_RTX_Mark==1)  NBQ_RTX_Mark=2;

                                            MPPT_State_Run = recbuf[3];
                                            MPPT_State_Charge = recbuf[4];
                                            MPPT_State_Control = recbuf[5];
                                            MPPT_PV_Voltage = (recbuf[6] * 256 + recbuf[7]) / 10.0f;
                                            MPPT_Battrey_Voltage = (recbuf[8] * 256 + recbuf[9]) / 100.0f;
                                            MPPT_Charge_Current = (recbuf[10] * 256 + recbuf[11]) / 100.0f;
                                            MPPT_TEP_INT = recbuf[12] * 256 + recbuf[13];
                                            MPPT_TEP_EXT = recbuf[16] * 256 + recbuf[17];
                                            MPPT_RFDL = recbuf[20] * 0x1000000 + (recbuf[21] * 0x10000) + (recbuf[22] * 0x100) + recbuf[23];
                                            MPPT_ZFDL = recbuf[24] * 0x1000000 + (recbuf[25] * 0x10000) + (recbuf[26] * 0x100) + recbuf[27];

                                            // Inverter readings start at byte 36; bytes 32 to 35
                                            // are not read.
                                            NBQ_Input_Voltage = (recbuf[36] * 256 + recbuf[37]) / 100.0f;
                                            NBQ_Output_Voltage = (recbuf[38] * 256 + recbuf[39]) / 100.0f;
                                            NBQ_Frequency = recbuf[40];
                                            NBQ_Battery_Voltage = (recbuf[41] * 256 + recbuf[42]) / 100.0f;
                                            NBQ_Battery_Capacity_Percentage = recbuf[43];
                                            NBQ_Load_Current = (recbuf[44] * 256 + recbuf[45]) / 100.0f;
                                            NBQ_Load_Capacity_Percentage = (recbuf[46] * 256 + recbuf[47]) / 100.0f;
                                            NBQ_Tep = recbuf[48];
                                            NBQ_ERR_Code = recbuf[49];
                                            NBQ_State1 = recbuf[50];
                                            NBQ_State2 = recbuf[51];

                                            
                                            // The two MPPT power words are built in float
                                            // arithmetic and are not scaled.
                                            MPPT_EDGL = recbuf[28] * 256.0f + recbuf[29];     //额定功率
                                            MPPT_FDGL = recbuf[30] * 256.0f + recbuf[31];
                                            NBQ_FZGL = recbuf[53] * 256.0f + recbuf[54];     //负载功率
                                        }
                                        break;
                                    }
                                    // Both display methods run for any accepted CRC frame,
                                    // whatever its code.
                                    MPPT_Display();
                                    NBQ_Display();

                                }
                            }
                            // The index is cleared after decoding, before this thread takes the
                            // next chunk.
                            RecIndex = 0;
                        }
                        );
                        NotempyRec = false;
                    }
                    // The loop sleeps only when nothing is held, so when idle it checks the queue
                    // every 100 ms.
                    if (!NotempyRec) Thread.Sleep(100);
                }
            }   
        }

        /// <summary>
        /// Runs an action on the dispatcher without waiting. It installs a dispatcher context on
        /// the calling thread and posts to it. Callers on the serial, timer and send threads use
        /// it, and since the action runs after the caller has moved on, it sees state as it is at
        /// that later moment.
        /// </summary>
        private void UIAction(Action action)
        {
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
            SynchronizationContext.Current.Post((_) => action(), null);
        }

        /// <summary>
        /// Returns the window to the closed-port state. The option boxes are enabled, the image and
        /// label are switched, and run/stop is disabled and reset, so Send stays idle until the
        /// port is opened and run is pressed again.
        /// </summary>
        private void SetAfterClose()
        {
            //关闭串口
            openBtn.Content = "打开串口";
            OpenImage.Source = new BitmapImage(new Uri("image\\Off.png", UriKind.Relative));
            ComPortIsOpen = false;
            defaultSet.IsEnabled = true;
            AvailableComCbobox.IsEnabled = true;
            RateListCbobox.IsEnabled = true;
            ParityComCbobox.IsEnabled = true;
            DataBitsCbobox.IsEnabled = true;
            StopBitsCbobox.IsEnabled = true;

            RunStopBtn.IsEnabled = false;
            RunStopStaus = false;
            RunStopBtn.Content = "启动";

        }


        /// <summary>
        /// Handles a port that has vanished. It stops auto sending, waits out any running read,
        /// tells the user, refreshes the port list and resets the controls. It runs on the
        /// dispatcher, either from UIAction or from openBtn_Click.
        /// </summary>
        private void SetComLose()
        {
            autoSendTick.Stop();
            autoSendCheck.IsChecked = false;
            // WaitClose stops new reads from starting while the loop below waits for Listening to
            // clear.
            WaitClose = true;
            
            while (Listening)
            {
                // Pumping the dispatcher here keeps the window responsive and lets queued UI work
                // run while the read finishes.
                DispatcherHelper.DoEvents();
            }
            MessageBox.Show("串口已丢失");
            // Cleared again so a later open can receive; openBtn_Click also clears it after
            // opening.
            WaitClose = false;
            GetPort();
            SetAfterClose();
        }


        //端口号
        private void AvailableComCbobox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Refreshes the list each time the box is pressed, so ports plugged in after start
            // appear.
            GetPort();
        }


        //获得端口号
        private void GetPort()
        {
            // Rebuilds the port rows from the names the system reports now. It leaves no item
            // selected, so the user must pick a port before openBtn_Click will open one.
            comList.Clear();
            // The display and value paths are moved away while the rows are replaced and pointed
            // back at com once the list is refilled.
            AvailableComCbobox.DisplayMemberPath = "com1";
            AvailableComCbobox.SelectedValuePath = null;

            ports = SerialPort.GetPortNames();
            if (ports.Length > 0)
            {
                for (var i = 0; i < ports.Length; i++)
                {
                    comList.Add(new customer() { com = ports[i] });
                }
                AvailableComCbobox.ItemsSource = comList;
                AvailableComCbobox.DisplayMemberPath = "com";
                AvailableComCbobox.SelectedValuePath = "com";
            }

        }
        //按键开启
        private void openBtn_Click(object sender, RoutedEventArgs e)
        {
            // One button both opens and closes the port. With no port selected it only shows a
            // message, which is the state GetPort leaves after refilling the list.
            if (AvailableComCbobox.SelectedValue == null)
            {
                MessageBox.Show("无可用串口，无法打开!");
            }
            else
            {
                if (!ComPortIsOpen)
                {
                    //当前mode为关闭状态
                    try
                    {
                        // Settings are read from the boxes at open time: baud rate and data bits
                        // as numbers, parity as the Parity enum number, and stop bits with 1.5
                        // mapped to OnePointFive. Any failure, including a busy port, lands in the
                        // catch.
                        ComPort.PortName = AvailableComCbobox.SelectedValue.ToString();
                        ComPort.BaudRate = Convert.ToInt32(RateListCbobox.SelectedValue);
                        ComPort.Parity = (Parity)Convert.ToInt32(ParityComCbobox.SelectedValue);
                        ComPort.DataBits = Convert.ToInt32(DataBitsCbobox.SelectedValue);
                        double stopBitsValue = Convert.ToDouble(StopBitsCbobox.SelectedValue);
                        // Values 1 and 2 cast to StopBits.One and StopBits.Two; 1.5 needs the
                        // explicit member.
                        ComPort.StopBits = stopBitsValue == 1.5 ? System.IO.Ports.StopBits.OnePointFive : (StopBits)stopBitsValue;
                        ComPort.Open();
                    }
                    catch
                    {
                        MessageBox.Show("无法打开串口,请检测此串口是否有效或被其他占用！");
                        // The list is refreshed after a failed open, which also clears the
                        // selection.
                        GetPort();
                        return;
                    }
                    openBtn.Content = "关闭串口";
                    OpenImage.Source = new BitmapImage(new Uri("image\\On.png", UriKind.Relative));
                    ComPortIsOpen = true;
                    // WaitClose is cleared so ComReceive accepts data on the new port.
                    WaitClose = false;
                    // The port settings are locked while the port is open, because they are
                    // applied only at open time.
                    defaultSet.IsEnabled = false;
                    AvailableComCbobox.IsEnabled = false;
                    RateListCbobox.IsEnabled = false;
                    ParityComCbobox.IsEnabled = false;
                    DataBitsCbobox.IsEnabled = false;
                    StopBitsCbobox.IsEnabled = false;

                    RunStopBtn.IsEnabled = true;

                    // With auto send checked, the timer starts now and Time.Text is read as whole
                    // milliseconds. Nothing is sent until run is pressed, because Send checks
                    // RunStopStaus.
                    if (autoSendCheck.IsChecked == true)
                    {
                        autoSendTick.Interval = TimeSpan.FromMilliseconds(Convert.ToInt32(Time.Text));
                        autoSendTick.Start();
                    }
                }
                else
                {
                    //当前mode为开启状态
                    try
                    {
                        // Close order: stop the timer so no new send starts, drop pending bytes,
                        // block new reads, wait for any running read, then close.
                        autoSendTick.Stop();
                        ComPort.DiscardOutBuffer();
                        ComPort.DiscardInBuffer();
                        WaitClose = true;

                        while (Listening)
                        {
                            DispatcherHelper.DoEvents();
                        }
                        ComPort.Close();
                        WaitClose = false;
                        SetAfterClose();
                        
                    }
                    catch
                    {
                        // A failure with the port already closed is treated as a lost port.
                        // Otherwise the port stays open and the controls are left as they were.
                        if (!ComPort.IsOpen)
                        {
                            SetComLose();//串口丢失处理
                        }
                        else
                        {
                            MessageBox.Show("无法关闭串口，原因未知！");
                            return;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Lets a loop on the dispatcher thread process pending work. DoEvents pushes a nested
        /// frame and queues ExitFrames at Background priority, so the frame ends once the queued
        /// work of higher priority has run.
        /// </summary>
        public static class DispatcherHelper
        {
            // 唤起消息循环
            [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, Flags =
            System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
            public static void DoEvents()
            {
                DispatcherFrame frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);
                // PushFrame throws InvalidOperationException when the dispatcher cannot run a
                // nested frame. That case is ignored and the call just returns.
                try { Dispatcher.PushFrame(frame); }
                catch (InvalidOperationException) { }
            }
            // 退出消息循环
            private static object ExitFrames(object frame)
            {
                ((DispatcherFrame)frame).Continue = false;
                return null;
            }
        }

        /// <summary>
        /// Set by ComSend while it builds and writes a frame. Send does nothing while it is true,
        /// so a tick during a slow write is skipped rather than queued.
        /// </summary>
        private static bool Sending = false;

        //发送按键
        private void sendBtn_Click(object sender, RoutedEventArgs e)
        {
            // With auto send checked, the button only starts the timer at the Time.Text interval.
            // Otherwise it sends one frame now.
            if (autoSendCheck.IsChecked == true)
            {
                autoSendTick.Interval = TimeSpan.FromMilliseconds(Convert.ToInt32(Time.Text));
                autoSendTick.Start();
            }
            else
            {
                try
                {
                    Send();
                }
                catch (FormatException)
                {
                    // A setting box that holds no number drops its command with a message.
                    Send_Set_Command=0;
                    MessageBox.Show("请输入正确的数值");
                }
            }
        }

        //模拟定时器绑定事件执行发送数据
        private void autoSend(object sender, EventArgs e)
        {
            // Send_Count alternates between 0 and 1 on each tick, and Send sets it back to 0 in
            // sum mode.
            if(Send_Count < 1) Send_Count++;
            else Send_Count = 0;

            try
            {
                Send();
            }
            catch (FormatException)
            {
                // Cleared before the message, so the ticks that run while it is shown poll again.
                Send_Set_Command=0;
                MessageBox.Show("请输入正确的数值");
            }
        }


        /// <summary>
        /// Builds one frame as hex text and starts ComSend to write it. A pending Send_Set_Command
        /// makes a setting or control frame; otherwise a poll is built for the selected mode. It
        /// needs the run state on and no send in progress, and it must run on the dispatcher
        /// because it reads controls.
        /// </summary>
        private void Send()
        {
            string s;
            // Returning here leaves a queued command in place, so it goes out on a later call.
            if (RunStopStaus == false) return;
            if(Sending) return;
            // A new thread is made for each frame. It starts only at the end of Send, so the early
            // returns leave it unstarted.
            _ComSend = new Thread(ComSend);
            // Command codes are the register byte in decimal: 33 is 0x21 and builds D021, 112 is
            // 0x70 and builds D070, and 222 is 0xDE.
            if (Send_Set_Command > 0)
            {
                int Set_Value;
                string str = "";
                // The address text is truncated to a whole number and written with X2. Addresses
                // above 255 would print more than two hex digits. While the box holds no number
                // nothing is sent and the command waits.
                if(!double.TryParse(CS_ADD_TextBox.Text,out double d_TEXT)) return;
                uint Device_ADD=(uint)d_TEXT;
                uint time1;
                uint time2;
                uint time3;
                uint time4;
                // Each case builds address, function, register and four data bytes in hex.
                // One-byte values go as 00 00 00 vv and two-byte values as 00 00 hh ll.
                switch (Send_Set_Command)
                {
                    case 9:  //电池类型设置  
                    // The box index is sent as the value. The box values run 0, 1, 2 in item
                    // order, so the index equals the value. Address 1 with index 2 gives
                    // 01D00900000002.
                    str=Device_ADD.ToString("X2")+"D009000000"+DCLX_comboBox.SelectedIndex.ToString("X2");
                    break;

                    case 10:  //识别方式设置
                    str=Device_ADD.ToString("X2")+"D00A000000"+SBFS_comboBox.SelectedIndex.ToString("X2");
                    break;

                    case 12:  //输出控制设置
                    str=Device_ADD.ToString("X2")+"D00C000000"+SCKZ_comboBox.SelectedIndex.ToString("X2");
                    break;

                    case 17:  //型号编码
                    // The whole part of the typed number is sent as one byte when it is 255 or
                    // less.
                    d_TEXT = double.Parse(XHBM_Set_TextBox.Text);
                    Set_Value =(int)d_TEXT;
                    if(Set_Value<=255) str=Device_ADD.ToString("X2")+"D011000000"+Set_Value.ToString("X2");
                    break;
                    case 18:  //时控标志设置1：禁止2：允许3：全允许
                    // Bit 0x01 is time control 1 and bit 0x02 is time control 2, the same bits
                    // MPPT_Display reads from the time mark. Both boxes checked give 03.
                    if (Time1_checkBox.IsChecked == true)
                    {
                        time1 = 1;
                    }
                    else
                    {
                        time1=0;
                    }
                    if (Time2_checkBox.IsChecked == true)
                    {
                        time2 = 0x2;
                    }
                    else
                    {
                        time2=0;
                    }
                    time1=time1+time2;
                    str=Device_ADD.ToString("X2")+"D012000000"+time1.ToString("X2");
                    break;

                    case 33:  //均充电压设置
                    // Voltages and currents are sent in hundredths, truncated by the int cast:
                    // 14.4 becomes 1440, written as 05A0.
                    d_TEXT = double.Parse(JCDY_Set_TextBox.Text);
                    Set_Value =(int)(d_TEXT*100);
                    str=Device_ADD.ToString("X2")+"D0210000"+Set_Value.ToString("X4");
                    break;

                    case 34:  //浮充电压设置
                    d_TEXT = double.Parse(FCDY_Set_TextBox.Text);
                    Set_Value =(int)(d_TEXT*100);
                    str=Device_ADD.ToString("X2")+"D0220000"+Set_Value.ToString("X4");
                    break;

                    case 35:  //过放保护设置
                    d_TEXT = double.Parse(GFBH_Set_TextBox.Text);
                    Set_Value =(int)(d_TEXT*100);
                    str=Device_ADD.ToString("X2")+"D0230000"+Set_Value.ToString("X4");
                    break;

                    case 36:  //一级电流设置
                    d_TEXT = double.Parse(YJDL_Set_TextBox.Text);
                    Set_Value =(int)(d_TEXT*100);
                    str=Device_ADD.ToString("X2")+"D0240000"+Set_Value.ToString("X4");
                    break;

                    case 37:  //设定电流设置
                    d_TEXT = double.Parse(SZDL_Set_TextBox.Text);
                    Set_Value =(int)(d_TEXT*100);
                    str=Device_ADD.ToString("X2")+"D0250000"+Set_Value.ToString("X4");
                    break;

                    case 38:  //过放恢复设置
                    d_TEXT = double.Parse(GFHF_Set_TextBox.Text);
                    Set_Value =(int)(d_TEXT*100);
                    str=Device_ADD.ToString("X2")+"D0260000"+Set_Value.ToString("X4");
                    break;

                    case 39:  //过压保护设置
                    d_TEXT = double.Parse(GYBH_Set_TextBox.Text);
                    Set_Value =(int)(d_TEXT*100);
                    str=Device_ADD.ToString("X2")+"D0270000"+Set_Value.ToString("X4");
                    break;

                    case 40:  //过压恢复设置
                    d_TEXT = double.Parse(GYHF_Set_TextBox.Text);
                    Set_Value =(int)(d_TEXT*100);
                    str=Device_ADD.ToString("X2")+"D0280000"+Set_Value.ToString("X4");
                    break;

                    case 41:  //光伏ON设置
                    d_TEXT = double.Parse(PV_ON_VOL_Set_TextBox.Text);
                    // Light-control values are sent as whole numbers without scaling, which
                    // matches how the 0xB1 and 0xA2 frames report them.
                    Set_Value =(int)d_TEXT;
                    str=Device_ADD.ToString("X2")+"D0290000"+Set_Value.ToString("X4");
                    break;

                    case 42:  //光伏OFF设置
                    d_TEXT = double.Parse(PV_OFF_VOL_Set_TextBox.Text);
                    Set_Value =(int)d_TEXT;
                    str=Device_ADD.ToString("X2")+"D02A0000"+Set_Value.ToString("X4");
                    break;

                    case 43:  //光伏ON延时设置
                    d_TEXT = double.Parse(PV_ON_Delay_Set_TextBox.Text);
                    Set_Value =(int)d_TEXT;
                    str=Device_ADD.ToString("X2")+"D02B0000"+Set_Value.ToString("X4");
                    break;

                    case 44:  //光伏OFF延时设置
                    d_TEXT = double.Parse(PV_OFF_Delay_Set_TextBox.Text);
                    Set_Value =(int)d_TEXT;
                    str=Device_ADD.ToString("X2")+"D02C0000"+Set_Value.ToString("X4");
                    break;

                    case 45:  //时控1启动时间设定
                    // Hours and minutes are split into tens and units, and each digit is sent as
                    // its own byte. Hour 13 and minute 5 give 01 03 00 05, the digit form that
                    // MPPT_Display shows as 13:05.
                    d_TEXT = double.Parse(Time1_ON_H_TextBox.Text);
                    double d_TEXT1 = double.Parse(Time1_ON_M_TextBox.Text);
                    Set_Value =(int)d_TEXT;
                    time1 =((uint)Set_Value)/10;
                    time2 =((uint)Set_Value)%10;
                    Set_Value =(int)d_TEXT1;
                    time3 =((uint)Set_Value)/10;
                    time4 =((uint)Set_Value)%10;
                    str=Device_ADD.ToString("X2")+"D02D"+time1.ToString("X2")+time2.ToString("X2")+time3.ToString("X2")+time4.ToString("X2");
                    break;

                    case 46:  //时控1关闭时间设定
                    d_TEXT = double.Parse(Time1_OFF_H_TextBox.Text);
                    d_TEXT1 = double.Parse(Time1_OFF_M_TextBox.Text);
                    Set_Value =(int)d_TEXT;
                    time1 =((uint)Set_Value)/10;
                    time2 =((uint)Set_Value)%10;
                    Set_Value =(int)d_TEXT1;
                    time3 =((uint)Set_Value)/10;
                    time4 =((uint)Set_Value)%10;
                    str=Device_ADD.ToString("X2")+"D02E"+time1.ToString("X2")+time2.ToString("X2")+time3.ToString("X2")+time4.ToString("X2");
                    break;

                    case 47:  //时控2启动时间设定
                    d_TEXT = double.Parse(Time2_ON_H_TextBox.Text);
                    d_TEXT1 = double.Parse(Time2_ON_M_TextBox.Text);
                    Set_Value =(int)d_TEXT;
                    time1 =((uint)Set_Value)/10;
                    time2 =((uint)Set_Value)%10;
                    Set_Value =(int)d_TEXT1;
                    time3 =((uint)Set_Value)/10;
                    time4 =((uint)Set_Value)%10;
                    str=Device_ADD.ToString("X2")+"D02F"+time1.ToString("X2")+time2.ToString("X2")+time3.ToString("X2")+time4.ToString("X2");
                    break;

                    case 48:  //时控2关闭时间设定
                    d_TEXT = double.Parse(Time2_OFF_H_TextBox.Text);
                    d_TEXT1 = double.Parse(Time2_OFF_M_TextBox.Text);
                    Set_Value =(int)d_TEXT;
                    time1 =((uint)Set_Value)/10;
                    time2 =((uint)Set_Value)%10;
                    Set_Value =(int)d_TEXT1;
                    time3 =((uint)Set_Value)/10;
                    time4 =((uint)Set_Value)%10;
                    str=Device_ADD.ToString("X2")+"D030"+time1.ToString("X2")+time2.ToString("X2")+time3.ToString("X2")+time4.ToString("X2");
                    break;

                    // Codes 193 to 198 are 0xC1 to 0xC6. Subtracting 0xC0 gives the control number
                    // 01 to 06 after function C0, followed by four zero bytes.
                    case 193:
                    case 194:
                    case 195:
                    case 196:
                    case 197:
                    case 198:   //控制命令
                    str=Device_ADD.ToString("X2")+"C0"+(Send_Set_Command-0xc0).ToString("X2")+"00000000";
                    break;

                    case 112:
                    d_TEXT = double.Parse(NBQ_EDGL_Set_TextBox.Text);
                    // Sent in tenths and capped to one byte: 3.5 becomes 35, while 30 would give
                    // 300 and is capped to 255.
                    Set_Value =(int)(d_TEXT*10);
                    if(Set_Value >255) Set_Value = 255;
                    str=Device_ADD.ToString("X2")+"D070000000"+Set_Value.ToString("X2");
                    break;
                    case 113:
                    d_TEXT = double.Parse(NBQ_DCSL_Set_TextBox.Text);
                    Set_Value =(int)d_TEXT;
                    if(Set_Value >99) Set_Value = 99;
                    str=Device_ADD.ToString("X2")+"D071000000"+Set_Value.ToString("X2");
                    break;
                    case 114:
                    d_TEXT = double.Parse(NBQ_CDAD_Set_TextBox.Text);
                    Set_Value =(int)d_TEXT;
                    if(Set_Value >99) Set_Value = 99;
                    str=Device_ADD.ToString("X2")+"D072000000"+Set_Value.ToString("X2");
                    break;
                    case 128:
                    // Mode commands send the box index, 0 or 1 in item order.
                    str=Device_ADD.ToString("X2")+"D080000000"+NBQ_GZMS_comboBox.SelectedIndex.ToString("X2");
                    break;
                    case 129:
                    str=Device_ADD.ToString("X2")+"D081000000"+NBQ_CDMS_comboBox.SelectedIndex.ToString("X2");
                    break;
                    case 130:
                    str=Device_ADD.ToString("X2")+"D082000000"+NBQ_DJMS_comboBox.SelectedIndex.ToString("X2");
                    break;
                    case 131:
                    str=Device_ADD.ToString("X2")+"D083000000"+NBQ_WRZS_comboBox.SelectedIndex.ToString("X2");
                    break;
                    case 144:
                    d_TEXT = double.Parse(NBQ_DCAC_ZHDY_Set_TextBox.Text);
                    // Sent in hundredths, as with the MPPT voltages: 48.5 becomes 4850, written as
                    // 12F2.
                    Set_Value =(int)(d_TEXT*100);
                    str=Device_ADD.ToString("X2")+"D0900000"+Set_Value.ToString("X4");
                    break;
                    case 145:
                    d_TEXT = double.Parse(NBQ_ACDC_ZHDY_Set_TextBox.Text);
                    Set_Value =(int)(d_TEXT*100);
                    str=Device_ADD.ToString("X2")+"D0910000"+Set_Value.ToString("X4");
                    break;
                    case 146:
                    d_TEXT = double.Parse(NBQ_FCDY_Set_TextBox.Text);
                    Set_Value =(int)(d_TEXT*100);
                    str=Device_ADD.ToString("X2")+"D0920000"+Set_Value.ToString("X4");
                    break;
                    case 147:
                    d_TEXT = double.Parse(NBQ_CDDL_Set_TextBox.Text);
                    Set_Value =(int)d_TEXT;
                    str=Device_ADD.ToString("X2")+"D093000000"+Set_Value.ToString("X2");
                    break;
                    case 148:
                    d_TEXT = double.Parse(NBQ_KJDY_Set_TextBox.Text);
                    Set_Value =(int)(d_TEXT*100);
                    str=Device_ADD.ToString("X2")+"D0940000"+Set_Value.ToString("X4");
                    break;
                    case 222:
                    // The selected rate code, 1 to 4 for 1200 to 9600, taken from
                    // Z_Buad_Rate_Set_ComCbobox.
                    Set_Value=Convert.ToInt32(Z_Buad_Rate_Set_ComCbobox.SelectedValue);
                    // Command 222 runs over several Send calls. Steps 1 to 4 switch the local port
                    // to 1200, 2400, 4800 and 9600 and send the command at each rate. The next
                    // call, at count 0, switches to the selected rate, clears the command and
                    // returns without sending.
                    switch (Z_Buad_Rate_Count)
                    {
                        case 1:
                            // The new BaudRate applies to the next write on the open port. The box
                            // is updated so it shows the rate in use.
                            RateListCbobox.SelectedValue = "1200";
                            ComPort.BaudRate = Convert.ToInt32(RateListCbobox.SelectedValue);
                            Z_Buad_Rate_Count++;
                            break;
                        case 2:
                            RateListCbobox.SelectedValue = "2400";
                            ComPort.BaudRate = Convert.ToInt32(RateListCbobox.SelectedValue);
                            Z_Buad_Rate_Count++;
                            break;
                        case 3:
                            RateListCbobox.SelectedValue = "4800";
                            ComPort.BaudRate = Convert.ToInt32(RateListCbobox.SelectedValue);
                            Z_Buad_Rate_Count++;
                            break;
                        case 4:
                            RateListCbobox.SelectedValue = "9600";
                            ComPort.BaudRate = Convert.ToInt32(RateListCbobox.SelectedValue);
                            Z_Buad_Rate_Count=0;
                            break;

                        default: break;
                        // Final step: move the port to the chosen rate so later polls use it. A
                        // code outside 1 to 4 keeps the current rate.
                        case 0:
                            switch (Set_Value)
                            {
                                    case 1:
                                        RateListCbobox.SelectedValue = "1200";
                                        ComPort.BaudRate = Convert.ToInt32(RateListCbobox.SelectedValue);
                                        break;
                                    case 2:
                                        RateListCbobox.SelectedValue = "2400";
                                        ComPort.BaudRate = Convert.ToInt32(RateListCbobox.SelectedValue);
                                        break;
                                    case 3:
                                        RateListCbobox.SelectedValue = "4800";
                                        ComPort.BaudRate = Convert.ToInt32(RateListCbobox.SelectedValue);
                                        break;
                                    case 4:
                                        RateListCbobox.SelectedValue = "9600";
                                        ComPort.BaudRate = Convert.ToInt32(RateListCbobox.SelectedValue);
                                        break;
                                    default:break;
                            }
                            Send_Set_Command=0;
                            break;

                    }
                    // Only the final step clears the command. There Send returns before
                    // SendSetMode is set and before the send thread starts.
                    if(Send_Set_Command==222)
                    {
                        // Frames for command 222 use address 00 rather than the box address, with
                        // 42 and then the rate code as data.
                        str="00DE"+"42"+Set_Value.ToString("X2")+"000000";
                    }
                    else return;
                    break;

                    case 223:
                    
                    // The clock frame carries year minus 2000, month, day, hour and minute as one
                    // byte each, at address 00. Seconds are shown but not sent. A minute of 45 is
                    // sent as 2D.
                    DateTime now= DateTime.Now;
                    int year=now.Year;
                    year=year-2000;
                    int month=now.Month;
                    int day=now.Day;
                    int hour=now.Hour;
                    int minute=now.Minute;
                    int second=now.Second;
                    B01_TextBlock.Text = year.ToString("F0");
                    B02_TextBlock.Text = month.ToString("F0");
                    B03_TextBlock.Text = day.ToString("F0");
                    B04_TextBlock.Text = hour.ToString("F0");
                    B05_TextBlock.Text = minute.ToString("F0");
                    B06_TextBlock.Text = second.ToString("F0");
                    str="00DF"+year.ToString("X2")+month.ToString("X2")+day.ToString("X2")+hour.ToString("X2")+minute.ToString("X2");
                    break;

                    default:
                    break;
                    
                }
                // Sum mode appends the 8-bit sum. CRC mode first pads four zero bytes, except for
                // the clock frame, which already has five data bytes, and then appends the CRC.
                // With neither box checked, a fixed frame is sent.
                if(MPPT_checkBox.IsChecked == true)s= send_sum(str);
                else
                {
                    if(MPPT_Inverter_checkBox.IsChecked == true)
                    {
                        if(Send_Set_Command!=223)str=str+"00000000";
                        s= send_CRC16(str);
                    }
                    else s="01020304";
                    
                }
                // A set command is sent once and then cleared, so the next tick polls again.
                // Command 222 stays until its final step.
                if(Send_Set_Command!=222)Send_Set_Command=0;
                SendSet.SendSetData = s;
                // The echo box gets a space after every two digits, so 01B1 becomes "01 B1 ".
                Current_sendTBox.Text = Regex.Replace(s, ".{2}", "$0 ");
            }
            else
            {
                string str = "";
                // While the address box holds no number the poll is skipped.
                if(!double.TryParse(CS_ADD_TextBox.Text,out double d_TEXT)) return;
                uint Device_ADD=(uint)d_TEXT;
                // Sum mode always asks for the 0xB1 reply: the address, then B1 01 and four zero
                // bytes, plus the sum.
                if(MPPT_checkBox.IsChecked == true)
                {
                    
                    Send_Count = 0;
                    switch (Send_Count)
                    {
                        case 0:
                            str=Device_ADD.ToString("X2")+"B10100000000";
                            break;

                        default:
                            break;
                    }
                    s = send_sum(str);
                    SendSet.SendSetData = s;
                    Current_sendTBox.Text = Regex.Replace(s, ".{2}", "$0 ");
                }
                else
                {
                    if(MPPT_Inverter_checkBox.IsChecked == true)
                    {
                        // CRC mode alternates the parameter request A2 and the status request A3.
                        // With address 1, count 0 gives 01A20100000000 before the CRC is added.
                        switch (SYS_Send_Count)
                        {
                            case 0:
                                str=Device_ADD.ToString("X2")+"A20100000000";
                                break;
                            case 1:
                                str=Device_ADD.ToString("X2")+"A30100000000";
                                break;
                            default:
                                str=Device_ADD.ToString("X2")+"A20100000000";
                                break;
                        }
                        if(SYS_Send_Count<1) SYS_Send_Count++;
                        else SYS_Send_Count=0;
                        s = send_CRC16(str);
                        SendSet.SendSetData = s;
                        Current_sendTBox.Text = Regex.Replace(s, ".{2}", "$0 ");
                    }
                    else
                    {
                        // With no mode box checked, a fixed eight-byte frame is sent and no
                        // address is used.
                        s = "0100000000000000";
                        SendSet.SendSetData =s;
                        Current_sendTBox.Text = Regex.Replace(s, ".{2}", "$0 ");   //everybyte
                    }
                }
            }
            
                // The mode is read last, so it follows the check box as it stands at this send.
                SendSet.SendSetMode = sendModeCheck.IsChecked;
                _ComSend.Start(SendSet);
        }


        /// <summary>
        /// Appends an 8-bit additive checksum. It parses str as hex byte pairs, adds the bytes and
        /// appends the low byte of the sum as two hex digits. 01B10100000000 sums to 0xB3 and
        /// becomes 01B10100000000B3. str must hold an even number of hex digits.
        /// </summary>
        private string send_sum(string str)
		{
			byte[] array = new byte[str.Length / 2];
			int index = 0;
			for (int i = 0; i < str.Length; i += 2)
			{
				array[index] = Convert.ToByte(str.Substring(i, 2), 16);
				index++;
			}
			int sum = 0;
			for (int j = 0; j < array.Length; j++)
			{
				sum += array[j];
			}
			// X4 gives four digits for sums up to 0xFFFF, and Substring(2, 2) keeps the last two,
			// the low byte: a sum of 0x1A3 gives 01A3 and then A3.
			return str + sum.ToString("X4").Substring(2, 2);
		}

        /// <summary>
        /// Appends the CRC-16 used by Modbus, with start value 0xFFFF and reflected polynomial
        /// 0xA001, computed over the hex bytes of str. The CRC goes low byte first, the order
        /// ComRec expects on replies. An empty string is returned unchanged.
        /// </summary>
        private string send_CRC16(string str)
		{
			byte[] array = new byte[str.Length / 2];
			int index = 0;
			for (int i = 0; i < str.Length; i += 2)
			{
				array[index] = Convert.ToByte(str.Substring(i, 2), 16);
				index++;
			}
			if (index > 0)
			{
				ushort crc = 0xFFFF;
				for (int j = 0; j < index; j++)
				{
					crc ^= array[j];
					for (int bit = 0; bit < 8; bit++)
					{
						// For each bit: if the low bit is set, shift right and XOR with 0xA001;
						// otherwise just shift.
						crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
					}
				}
				byte crcHigh = (byte)((crc & 0xFF00) >> 8);
				byte crcLow = (byte)(crc & 0xFF);
				// The swap makes the low byte print first, so a CRC of 0x1234 is appended as 3412.
				int swapped = crcLow * 256 + crcHigh;
				return str + swapped.ToString("X4");
			}
			return str;
		}



        /// <summary>
        /// Writes the frame held in SendSet on its own thread. Sending stays raised throughout, so
        /// Send skips further ticks. In hex mode the text is cleaned and parsed into bytes;
        /// otherwise it is encoded with the system default code page. The bytes are written in
        /// pieces of at most 1000.
        /// </summary>
        private void ComSend(object obj)
        {
            lock (this)
            {
                Sending = true;
                byte[] byteArray = null;
                string temp = SendSet.SendSetData;
                if (SendSet.SendSetMode == true)
                {
                    try
                    {
                        // Spaces and line breaks are removed, so text in the spaced echo form also
                        // parses.
                        temp = temp.Replace(" ", "");
                        temp = temp.Replace("\r", "");
                        temp = temp.Replace("\n", "");
                        // A single digit becomes one byte with a leading zero. An odd count of two
                        // or more drops its last digit, so ABC sends AB.
                        if (temp.Length == 1)
                        {
                            temp = "0" + temp;
                        }
                        else if (temp.Length % 2 != 0)
                        {
                            temp = temp.Remove(temp.Length - 1, 1);
                        }
                        List<string> hexList = new List<string>();
                        for (int i = 0; i < temp.Length; i += 2)
                            hexList.Add(temp.Substring(i, 2));
                        byteArray = new byte[hexList.Count];
                        for (int i = 0; i < hexList.Count; i++)
                            byteArray[i] = (byte)Convert.ToInt32(hexList[i], 16);
                    }
                    catch
                    {
                        // A bad hex digit stops auto sending and is reported on the dispatcher,
                        // and Sending is cleared before leaving.
                        UIAction(() =>
                        {
                            autoSendCheck.IsChecked = false;
                            autoSendTick.Stop();
                            MessageBox.Show("请输入正确的16进制数据");
                        });
                        Sending = false;
                        _ComSend.Abort();
                        return;
                    }
                }
                else
                {
                    byteArray = System.Text.Encoding.Default.GetBytes(temp);
                }

                try
                {
                    // A frame of 2500 bytes goes out as two writes of 1000 and one of 500.
                    int div = byteArray.Length / 1000;
                    for (int i = 0; i < div; i++)
                    {
                        ComPort.Write(byteArray, i * 1000, 1000);
                    }
                    if (byteArray.Length % 1000 != 0)
                    {
                        ComPort.Write(byteArray, div * 1000, byteArray.Length % 1000);
                    }
                }
                catch
                {
                    // A write failure with the port closed is handled as a lost port. Any other
                    // failure is reported, and that frame is not sent again.
                    UIAction(() =>
                    {
                        if (!ComPort.IsOpen)
                        {
                            SetComLose();//串口丢失处理
                        }
                        else
                        {
                            MessageBox.Show("无法发送数据，原因未知！");
                        }
                    });


                }
                // Cleared after every write attempt so the next tick can send.
                Sending = false;
                _ComSend.Abort();
            }
        }

        //按波特率协议恢复按键
        private void defaultSet_Click(object sender, RoutedEventArgs e)
        {
            //按照默认值进行设置
            RateListCbobox.SelectedValue = "9600";
            ParityComCbobox.SelectedValue = "0";
            DataBitsCbobox.SelectedValue = "8";
            StopBitsCbobox.SelectedValue = "1";
            
        }

        //点击暂停接受数据按钮
        private void stopRecBtn_Click(object sender, RoutedEventArgs e)
        {
            // Toggles receiving. ComReceive reads the flag on each data event, so the change
            // applies from the next event on.
            if (recStaus == true)
            {
                recStaus = false;
                //等待界面显示暂停接受数据提示
                recPrompt.Visibility = Visibility.Visible;
            }
            else
            {
                recStaus = true;
                //等待界面显示暂停接受数据提示消失
                recPrompt.Visibility = Visibility.Hidden;
            }
        }

        //点击清空接收计数事件
        private void countClearBtn_Click(object sender, RoutedEventArgs e)
        {

        }

        //点击数据接收区切换textbox和richtextbox
        private void recModeCheck_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void UpdateDate(object data)
        {
  
        }

        /// <summary>
        /// Runs every 500 ms on a timer thread. It counts when the second value changes, not on
        /// every tick, so Second_Count advances once per wall-clock second while running.
        /// </summary>
        public void t1_on(object source, System.Timers.ElapsedEventArgs e)
        {
            int i_Second = System.DateTime.Now.Second;
            if (i_Second != Second_Bak)
            {
                if (RunStopStaus == true) Second_Count++;
            }
            Second_Bak = i_Second;
            UIAction(() =>
            {
                SYS_Time1_TextBlock.Text = System.DateTime.Now.ToLongDateString();
                SYS_Time2_TextBlock.Text = System.DateTime.Now.ToLongTimeString();
                // Hours, minutes and seconds come from the count: 3725 shows as 1时2分5秒.
                SYS_Time3_TextBlock.Text = (Second_Count / 3600).ToString("F0") + "时" + ((Second_Count % 3600)/60).ToString("F0") + "分"+ (Second_Count%60).ToString("F0")+"秒";
            });
        }


        /// <summary>
        /// Starting zeroes the elapsed counter and lets Send build frames on the next tick or
        /// button press. Stopping only halts sending and leaves the port open.
        /// </summary>
        private void RunStopBtn_Click(object sender, RoutedEventArgs e)
        {
            if (RunStopStaus == false)
            {
                RunStopStaus = true;
                RunStopBtn.Content = "停止";
                SolidColorBrush mySolidColorBrush = new SolidColorBrush(Color.FromArgb(255, 243, 10, 10)); //红色
                RunStopBtn.Background = mySolidColorBrush;
                Second_Count = 0;
            }
            else
            {
                RunStopStaus = false;
                RunStopBtn.Content = "启动";
                SolidColorBrush mySolidColorBrush = new SolidColorBrush(Color.FromArgb(255, 14, 236, 4));    //绿色
                RunStopBtn.Background = mySolidColorBrush;
            }
        }

        /// <summary>
        /// Converts a raw reading through a descending lookup table into a result in tenths of a
        /// table step. Inputs below the last entry give 1500 and inputs above the first give 4296.
        /// Otherwise the index and a tenths fraction are found and encoded, with indices below 20
        /// placed on top of 4096, the offset form that MPPT_Display treats as flagged.
        /// </summary>
        private static int Temperature(int ADC_TEP)
        {
            ushort[] TepData = new ushort[]
			{
				4034,
				4030,
				4027,
				4022,
				4018,
				4014,
				4009,
				4004,
				3999,
				3994,
				3988,
				3982,
				3976,
				3969,
				3963,
				3956,
				3948,
				3941,
				3933,
				3924,
				3916,
				3907,
				3897,
				3888,
				3878,
				3867,
				3856,
				3845,
				3833,
				3821,
				3809,
				3796,
				3782,
				3768,
				3754,
				3739,
				3724,
				3708,
				3691,
				3675,
				3657,
				3639,
				3621,
				3602,
				3582,
				3562,
				3542,
				3520,
				3499,
				3477,
				3454,
				3430,
				3407,
				3382,
				3357,
				3332,
				3306,
				3279,
				3252,
				3225,
				3197,
				3168,
				3139,
				3110,
				3080,
				3050,
				3017,
				2986,
				2954,
				2922,
				2889,
				2856,
				2823,
				2790,
				2756,
				2722,
				2688,
				2653,
				2619,
				2584,
				2549,
				2515,
				2480,
				2445,
				2410,
				2374,
				2339,
				2304,
				2269,
				2234,
				2200,
				2165,
				2130,
				2096,
				2062,
				2027,
				1994,
				1960,
				1926,
				1893,
				1860,
				1828,
				1795,
				1763,
				1732,
				1700,
				1669,
				1639,
				1608,
				1577,
				1547,
				1517,
				1488,
				1459,
				1431,
				1403,
				1376,
				1349,
				1322,
				1296,
				1270,
				1245,
				1220,
				1196,
				1172,
				1148,
				1125,
				1102,
				1080,
				1058,
				1037,
				1016,
				995,
				975,
				955,
				935,
				916,
				898,
				879,
				861,
				827,
				810,
				793,
				777,
				761,
				746,
				730,
				716,
				701,
				687,
				673,
				661,
				648,
				635,
				622,
				610,
				597,
				585,
				574,
				562,
				551,
				540,
				529,
				518,
				508,
				498,
				488,
				478,
				469,
				459
			};
			int result = 0;
			int previous = 0;
			int fraction = 0;
			if (ADC_TEP < 459)
			{
				result = 1500;
			}
			else if (ADC_TEP > 4034)
			{
				result = 4296;
			}
			else
			{
				// previous holds the entry before the current one, which the interpolation needs.
				previous = TepData[0];
				for (int j = 0; j < 160; j++)
				{
					int current = TepData[j];
					if (ADC_TEP == current)
					{
						result = j;
						fraction = 0;
						break;
					}
					// The table falls as the index rises, so the first entry below the input
					// brackets it together with the entry before. Input 3902 lies between 3907 at
					// index 21 and 3897 at index 22, so the index is 21 and the fraction is
					// (3907-3902)*10/10 = 5.
					if (ADC_TEP > current)
					{
						result = j - 1;
						fraction = (previous - ADC_TEP) * 10 / (previous - current);
						break;
					}
					previous = current;
				}
				// Indices from 20 up count upward by 10 per step: index 21 with fraction 5 gives
				// 15. Indices below 20 count down from 20 on top of 4096: an exact match at index
				// 8 gives 4096+120 = 4216.
				if (result < 20)
				{
					result = 4096 + (20 - result) * 10 + fraction;
				}
				else
				{
					result -= 20;
					result = result * 10 + fraction;
				}
			}
			return result;
		}

        /// <summary>
        /// Computes the same CRC-16 as send_CRC16 over the first len bytes but returns it
        /// unswapped, with the high byte in the upper half. ComRec compares it with the last byte
        /// times 256 plus the second-to-last byte. A len of 0 or less returns 0.
        /// </summary>
        private static int CRC16_Check(byte[] data, int len)
		{
			int result;
			if (len > 0)
			{
				ushort crc = 0xFFFF;
				for (int i = 0; i < len; i++)
				{
					crc ^= data[i];
					for (int bit = 0; bit < 8; bit++)
					{
						crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
					}
				}
				result = crc;
			}
			else
			{
				result = 0;
			}
			return result;
		}

        /// <summary>
        /// Renders the MPPT fields into the window and enables only the setting buttons that fit
        /// the reported modes. It runs on the dispatcher after each accepted frame. After the first
        /// frame it also copies the read parameters into the setting boxes, once.
        /// </summary>
        private void MPPT_Display()
        {
            float displayvalue = 0;
            int tep;
            
            // The fault text is rebuilt each time. Run-fault bits come first. Control bits 0x10
            // and 0x20 are shown only when the run byte is 0, and the no-fault line only when
            // neither byte has one of those bits set.
            GZZT_TextBox.Text = "";
            if (MPPT_State_Run != 0)    //开机运行标志 
            {
                // The first bit sets the text and the others append to it, so several faults are
                // listed one per line. Bit 0x04 has no text.
                if ((MPPT_State_Run & 0x01) != 0)
                {
                    GZZT_TextBox.Text = "电池电压超出识别范围\r\n";
                }

                if ((MPPT_State_Run & 0x02) != 0)
                {
                    GZZT_TextBox.Text += "电池过放\r\n";
                }
                if ((MPPT_State_Run & 0x08) != 0)
                {
                    GZZT_TextBox.Text += "过温保护\r\n";
                }
                if ((MPPT_State_Run & 0x10) != 0)
                {
                    GZZT_TextBox.Text += "DC输出短路\r\n";
                }
                if ((MPPT_State_Run & 0x20) != 0)
                {
                    GZZT_TextBox.Text += "内部温度传感器1故障\r\n";
                }
                if ((MPPT_State_Run & 0x40) != 0)
                {
                    GZZT_TextBox.Text += "内部温度传感器2故障\r\n";
                }
                if ((MPPT_State_Run & 0x80) != 0)
                {
                    GZZT_TextBox.Text += "外部温度传感器故障\r\n";
                }
            }
            else if ((MPPT_State_Control & 0x30) != 0)
            {
                if ((MPPT_State_Control & 0x10) != 0)
                {
                    GZZT_TextBox.Text += "过充保护\r\n";
                }
                if ((MPPT_State_Control & 0x20) != 0)
                {
                    GZZT_TextBox.Text += "过压保护\r\n";
                }
            }
            else
            {
                GZZT_TextBox.Text += "无故障\r\n";
            }
            // While charging, the first set bit from 0x02 to 0x20 picks the stage. A byte of 0x0D
            // has 0x04 and 0x08 set and shows float charging. With no stage bit set, the text
            // stays as it was.
            if ((MPPT_State_Charge & 0x01) != 0)    //MPPT充放电标志
            {
                if ((MPPT_State_Charge & 0x02) != 0)
                {
                    CDZT_TextBlock.Text = "均衡充电";
                }
                else if ((MPPT_State_Charge & 0x04) != 0)
                {
                    CDZT_TextBlock.Text = "浮充充电";
                }
                else if ((MPPT_State_Charge & 0x08) != 0)
                {
                    CDZT_TextBlock.Text = "最大功率跟踪";
                }
                else if ((MPPT_State_Charge & 0x10) != 0)
                {
                    CDZT_TextBlock.Text = "充电限流";
                }
                else if ((MPPT_State_Charge & 0x20) != 0)
                {
                    CDZT_TextBlock.Text = "充电降额";
                }
            }
            else
            {
                if ((MPPT_State_Charge & 0x40) != 0)
                {
                    CDZT_TextBlock.Text = "远程禁止充电";
                }
                else if ((MPPT_State_Charge & 0x80) != 0)
                {
                    CDZT_TextBlock.Text = "PV输入过压保护";
                }
                else
                {
                    CDZT_TextBlock.Text = "停止充电";
                }
            }
            if ((MPPT_State_Control & 0x02) != 0)  //负载控制标志
            {
                SCZT_TextBlock.Text = "开启";
            }
            else
            {
                SCZT_TextBlock.Text = "关闭";
            }
            if ((MPPT_State_Control & 0x04) != 0)  //DC输出控制标志
            {
                FSZT_TextBlock.Text = "开启";
            }
            else
            {
                FSZT_TextBlock.Text = "关闭";
            }

            // Unknown codes leave the previous text in place.
            switch (MPPT_P_Battrey_Type)     //电池类型参数
            {
                case 0: DCLX_TextBlock.Text = "铅酸免维护"; break;
                case 1: DCLX_TextBlock.Text = "胶体电池"; break;
                case 2: DCLX_TextBlock.Text = "铅酸液体"; break;
                case 3: DCLX_TextBlock.Text = "锂电"; break;
                default: break;
            }
            // An ID of 0 means automatic detection. Any other value is shown as manual, with the
            // rated voltage rounded: 24.00 shows as 24V.
            if (MPPT_P_Battrey_ID == 0)
            {
                SBFS_TextBlock.Text = "自动识别";
            }
            else
            {
                SBFS_TextBlock.Text = "手动--" + MPPT_P_Rated_Voltage.ToString("F0") + "V";
            }

            switch (MPPT_Voltage_Range)     //电压范围
            {
                case 1: DYFW_TextBlock.Text = "12~48";break;
                case 2: DYFW_TextBlock.Text = "48~96"; break;
                case 3: DYFW_TextBlock.Text = "96~192"; break;
                default: break;
            }

            //电池数量
            displayvalue= MPPT_P_Battrey_Number;
            DCSL_TextBlock.Text =displayvalue.ToString("F0");

            //地址和波特率
            displayvalue =  MPPT_P_Address;
            ADD_TextBlock.Text =displayvalue.ToString("F0");
            switch (MPPT_P_Baud_Rate)
            {
                case 1: displayvalue   = 1200; break;
                case 2: displayvalue   = 2400; break;
                case 3: displayvalue   = 4800; break;
                case 4: displayvalue   = 9600; break;
            }
            BTL_TextBlock.Text =displayvalue.ToString("F0");

            //电流参数
            displayvalue =  MPPT_P_Board_Current_Max;
            YJDL_TextBlock.Text =displayvalue.ToString("F2");
            displayvalue =  MPPT_P_Set_Current_Max;
            SZDL_TextBlock.Text =displayvalue.ToString("F2");
            displayvalue =  MPPT_P_Run_Current_Max;
            YXDL_TextBlock.Text =displayvalue.ToString("F2");

            //型号参数
            displayvalue 	  = MPPT_P_Type_Mark;
            XHBM_TextBlock.Text =displayvalue.ToString("F0");

            //电源参数
            displayvalue 	  = MPPT_P_Rated_Voltage;
            EDDY_TextBlock.Text =displayvalue.ToString("F2");
            displayvalue 	  = MPPT_P_EQ_Voltage;
            JCDY_TextBlock.Text =displayvalue.ToString("F2");
            displayvalue 	  = MPPT_P_Float_Voltage;
            FCDY_TextBlock.Text =displayvalue.ToString("F2");
            displayvalue 	  = MPPT_P_Discharge_Voltage;
            GFBH_TextBlock.Text =displayvalue.ToString("F2");
            displayvalue 	  = MPPT_P_Discharge_Recovery;
            GFHF_TextBlock.Text =displayvalue.ToString("F2");
            displayvalue 	  = MPPT_P_Battrey_Over_Voltage;
            GYBH_TextBlock.Text =displayvalue.ToString("F2");
            displayvalue 	  = MPPT_P_Battrey_Over_Recovery;
            GYHF_TextBlock.Text =displayvalue.ToString("F2");
            
            // The detection setting button is disabled only for battery type 3 with the detection
            // box on its first item.
            if((MPPT_P_Battrey_Type==3)&&(SBFS_comboBox.SelectedIndex==0))
            {
                SBFS_Set_button.IsEnabled =false;
            }
            else
            {
                SBFS_Set_button.IsEnabled =true;
            }

            // The six voltage setting buttons are enabled only while detection is manual, that is,
            // while the ID is not 0.
            if(MPPT_P_Battrey_ID!=0)
            {
                JCDY_Set_button.IsEnabled =true;
                FCDY_Set_button.IsEnabled =true;
                GFBH_Set_button.IsEnabled =true;
                GFHF_Set_button.IsEnabled =true;
                GYBH_Set_button.IsEnabled =true;
                GYHF_Set_button.IsEnabled =true;  
            }
            else
            {
                JCDY_Set_button.IsEnabled =false;
                FCDY_Set_button.IsEnabled =false;
                GFBH_Set_button.IsEnabled =false;
                GFHF_Set_button.IsEnabled =false;
                GYBH_Set_button.IsEnabled =false;
                GYHF_Set_button.IsEnabled =false;  
            }  

            switch (MPPT_P_Load_Mode)     //输出控制参数
            {
                case 0: SCKZ_TextBlock.Text  = "关闭"; break;
                case 1: SCKZ_TextBlock.Text  = "自动"; break;
                case 2: SCKZ_TextBlock.Text  = "时控"; break;
                case 3: SCKZ_TextBlock.Text  = "光控"; break;
                case 4: SCKZ_TextBlock.Text  = "远程控制"; break;
                default: break;
            }

            // Load mode 2 enables the time-control buttons, mode 3 the light-control buttons and
            // mode 4 the DC output button. Each group is disabled in the other modes.
            if(MPPT_P_Load_Mode==2)
            {
                SKBZ_Set_button.IsEnabled =true;
                Time1_ON_Set_button.IsEnabled =true;
                Time1_OFF_Set_button.IsEnabled =true;
                Time2_ON_Set_button.IsEnabled =true;
                Time2_OFF_Set_button.IsEnabled =true;
            }
            else
            {
                SKBZ_Set_button.IsEnabled =false;
                Time1_ON_Set_button.IsEnabled =false;
                Time1_OFF_Set_button.IsEnabled =false;
                Time2_ON_Set_button.IsEnabled =false;
                Time2_OFF_Set_button.IsEnabled =false; 
            }

            if(MPPT_P_Load_Mode==3)
            {
                PV_ON_VOL_Set_button.IsEnabled =true;
                PV_OFF_VOL_Set_button.IsEnabled =true;
                PV_ON_Delay_Set_button.IsEnabled =true;
                PV_OFF_Delay_Set_button.IsEnabled =true;
            }
            else
            {
                PV_ON_VOL_Set_button.IsEnabled =false;
                PV_OFF_VOL_Set_button.IsEnabled =false;
                PV_ON_Delay_Set_button.IsEnabled =false;
                PV_OFF_Delay_Set_button.IsEnabled =false;
            }
            if(MPPT_P_Load_Mode==4)
            {
                Control_DC_Output_button.IsEnabled =true;
            }
            else
            {
                Control_DC_Output_button.IsEnabled =false;
            }

            // The time-control labels and colours follow the time mark bits on every frame. The
            // check boxes themselves are set only in the one-time copy below.
            if((MPPT_P_Time_Mark&0x01)!=0)
            {
                Time1_checkBox.Content ="时控1使能";
                SolidColorBrush mySolidColorBrush = new SolidColorBrush(Color.FromArgb(255, 14, 236, 4));    //绿色
                Time1_checkBox.Background = mySolidColorBrush;
            }
            else
            {
                Time1_checkBox.Content ="时控1禁止";
                SolidColorBrush mySolidColorBrush = new SolidColorBrush(Color.FromArgb(255, 243, 10, 10)); //红色
                Time1_checkBox.Background = mySolidColorBrush;
            }

            if((MPPT_P_Time_Mark&0x02)!=0)
            {
                Time2_checkBox.Content ="时控2使能";
                SolidColorBrush mySolidColorBrush = new SolidColorBrush(Color.FromArgb(255, 14, 236, 4));    //绿色
                Time2_checkBox.Background = mySolidColorBrush;
            }
            else
            {
                Time2_checkBox.Content ="时控2禁止";
                SolidColorBrush mySolidColorBrush = new SolidColorBrush(Color.FromArgb(255, 243, 10, 10)); //红色
                Time2_checkBox.Background = mySolidColorBrush;
            }

            //时控参数设定
            PV_ON_Time1_HM_TextBlock.Text =MPPT_Time_Control[0].ToString("F0")+MPPT_Time_Control[1].ToString("F0")
                                            +":"+MPPT_Time_Control[2].ToString("F0")+MPPT_Time_Control[3].ToString("F0");
            // Each byte is one digit, so bytes 1, 3, 0, 5 print as 13:05.
            PV_OFF_Time1_HM_TextBlock.Text =MPPT_Time_Control[4].ToString("F0")+MPPT_Time_Control[5].ToString("F0")
                                            +":"+MPPT_Time_Control[6].ToString("F0")+MPPT_Time_Control[7].ToString("F0");
            PV_ON_Time2_HM_TextBlock.Text =MPPT_Time_Control[8].ToString("F0")+MPPT_Time_Control[9].ToString("F0")
                                            +":"+MPPT_Time_Control[10].ToString("F0")+MPPT_Time_Control[11].ToString("F0");
            PV_OFF_Time2_HM_TextBlock.Text =MPPT_Time_Control[12].ToString("F0")+MPPT_Time_Control[13].ToString("F0")
                                            +":"+MPPT_Time_Control[14].ToString("F0")+MPPT_Time_Control[15].ToString("F0");
            //光控参数设定
            displayvalue 	  = MPPT_P_PV_ON_Voltage;
            PV_ON_VOL_TextBlock.Text =displayvalue.ToString("F0");
            displayvalue 	  = MPPT_P_PV_OFF_Voltage;
            PV_OFF_VOL_TextBlock.Text =displayvalue.ToString("F0");
            displayvalue 	  = MPPT_P_PV_ON_Delay;
            PV_ON_Delay_TextBlock.Text =displayvalue.ToString("F0");
            displayvalue 	  = MPPT_P_PV_OFF_Delay;
            PV_OFF_Delay_TextBlock.Text =displayvalue.ToString("F0");

            //系统参数显示
            displayvalue =  MPPT_PV_Voltage;
            PVDY_TextBlock.Text =displayvalue.ToString("F1");
            displayvalue =  MPPT_Battrey_Voltage;
            DCDY_TextBlock.Text =displayvalue.ToString("F2");
            displayvalue =  MPPT_Charge_Current;
            CDDL_TextBlock.Text =displayvalue.ToString("F2");
            
            // Power is derived here: 13.50 V times 10.00 A gives 135.00.
            MPPT_Power=MPPT_Battrey_Voltage*MPPT_Charge_Current;
            displayvalue =   MPPT_Power;
            CDGL_TextBlock.Text =displayvalue.ToString("F2");

            tep = (int)MPPT_TEP_INT;
            // Values above 4096 are flagged: 4296 becomes 200 and shows as 20.0- in red. Other
            // values are divided by 10 and shown in black.
            if (MPPT_TEP_INT > 4096)
            {
                tep -= 4096;
                displayvalue =  tep/10.0f;
                NBWD_TextBlock.Text =displayvalue.ToString("F1")+"-";
                SolidColorBrush mySolidColorBrush = new SolidColorBrush(Color.FromArgb(255, 243, 10, 10)); //红色
                NBWD_TextBlock.Foreground = mySolidColorBrush;
            }
            else
            {
                displayvalue =  tep/10.0f;
                NBWD_TextBlock.Text =displayvalue.ToString("F1");
                SolidColorBrush mySolidColorBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)); //黑色
                NBWD_TextBlock.Foreground = mySolidColorBrush;
            }

            tep = (int)MPPT_TEP_EXT;
            if (MPPT_TEP_EXT > 4096)
            {
                tep -= 4096;
                displayvalue =  tep/ 10.0f;
                WBWD_TextBlock.Text =displayvalue.ToString("F1")+"-";
                SolidColorBrush mySolidColorBrush = new SolidColorBrush(Color.FromArgb(255, 243, 10, 10)); //红色
                WBWD_TextBlock.Foreground = mySolidColorBrush;
            }
            else
            {
                displayvalue = tep / 10.0f;
                WBWD_TextBlock.Text =displayvalue.ToString("F1");
                SolidColorBrush mySolidColorBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)); //黑色
                WBWD_TextBlock.Foreground = mySolidColorBrush;
            }
            displayvalue = 100;         //SOC没有测试
            DCRL_TextBlock.Text =displayvalue.ToString("F0");

            // Counters are shown in thousandths, so 100000 shows as 100.000.
            displayvalue = MPPT_RFDL/ 1000.0f;
            RFDL_TextBlock.Text =displayvalue.ToString("F3");
            displayvalue = MPPT_ZFDL / 1000.0f;
            ZFDL_TextBlock.Text =displayvalue.ToString("F3");

            // The charge button offers the opposite of the current state, and
            // Control_Charge_button_Click picks its command from the same bit.
            if ((MPPT_State_Charge & 0x40)!=0)  //禁止充电按钮显示
            {
                Control_Charge_button.Content ="允许充电";
            }
            else
            {
                Control_Charge_button.Content ="禁止充电";
            }

            if ((MPPT_State_Control & 0x02) != 0)  //DC输出控制标志
            {
                Control_DC_Output_button.Content ="关闭DC输出";
            }
            else
            {
                Control_DC_Output_button.Content ="开启DC输出";
            }

            //额定功率和浮充功率没有测试
            displayvalue = MPPT_EDGL;
            EDGL_TextBlock.Text = displayvalue.ToString("F0");
            displayvalue = MPPT_FDGL;
            FDGL_TextBlock.Text = displayvalue.ToString("F0");
            

            // One-time copy into the setting boxes after the first decoded frame. Setting the mark
            // to 3 stops it from repeating, so later frames do not overwrite edits.
            if (MPPT_RTX_Mark1 ==1) //将读取的参数写入设置窗口
            {
                displayvalue    = MPPT_P_Type_Mark;
                XHBM_Set_TextBox.Text =displayvalue.ToString("F0");

                DCLX_comboBox.SelectedValue=MPPT_P_Battrey_Type;
                SBFS_comboBox.SelectedValue=MPPT_P_Battrey_ID;
                SCKZ_comboBox.SelectedValue=MPPT_P_Load_Mode;

                displayvalue = MPPT_P_Board_Current_Max;
                YJDL_Set_TextBox.Text =displayvalue.ToString("F2");
                displayvalue = MPPT_P_Set_Current_Max;
                SZDL_Set_TextBox.Text =displayvalue.ToString("F2");

                displayvalue = MPPT_P_EQ_Voltage;
                JCDY_Set_TextBox.Text =displayvalue.ToString("F2");
                displayvalue = MPPT_P_Float_Voltage;
                FCDY_Set_TextBox.Text =displayvalue.ToString("F2");
                displayvalue = MPPT_P_Discharge_Voltage;
                GFBH_Set_TextBox.Text =displayvalue.ToString("F2");
                displayvalue = MPPT_P_Discharge_Recovery;
                GFHF_Set_TextBox.Text =displayvalue.ToString("F2");
                displayvalue = MPPT_P_Battrey_Over_Voltage;
                GYBH_Set_TextBox.Text =displayvalue.ToString("F2");
                displayvalue = MPPT_P_Battrey_Over_Recovery;
                GYHF_Set_TextBox.Text =displayvalue.ToString("F2");

                if((MPPT_P_Time_Mark&0x01)!=0)
                {
                    Time1_checkBox.IsChecked =true;
                }
                else
                {
                    Time1_checkBox.IsChecked =false;
                }

                if((MPPT_P_Time_Mark&0x02)!=0)
                {
                    Time2_checkBox.IsChecked =true;
                }
                else
                {
                    Time2_checkBox.IsChecked =false;
                }

                // Hours and minutes are rebuilt from their digit bytes, the form that commands 45
                // to 48 split apart again.
                Time1_ON_H_TextBox.Text =MPPT_Time_Control[0].ToString("F0")+MPPT_Time_Control[1].ToString("F0");
                Time1_ON_M_TextBox.Text =MPPT_Time_Control[2].ToString("F0")+MPPT_Time_Control[3].ToString("F0");
                Time1_OFF_H_TextBox.Text =MPPT_Time_Control[4].ToString("F0")+MPPT_Time_Control[5].ToString("F0");
                Time1_OFF_M_TextBox.Text =MPPT_Time_Control[6].ToString("F0")+MPPT_Time_Control[7].ToString("F0");
                Time2_ON_H_TextBox.Text =MPPT_Time_Control[8].ToString("F0")+MPPT_Time_Control[9].ToString("F0");
                Time2_ON_M_TextBox.Text =MPPT_Time_Control[10].ToString("F0")+MPPT_Time_Control[11].ToString("F0");
                Time2_OFF_H_TextBox.Text =MPPT_Time_Control[12].ToString("F0")+MPPT_Time_Control[13].ToString("F0");
                Time2_OFF_M_TextBox.Text =MPPT_Time_Control[14].ToString("F0")+MPPT_Time_Control[15].ToString("F0");

                displayvalue 	  = 	MPPT_P_PV_ON_Voltage;
                PV_ON_VOL_Set_TextBox.Text	=displayvalue.ToString("F0");
                displayvalue 	  = 	MPPT_P_PV_OFF_Voltage;
                PV_OFF_VOL_Set_TextBox.Text 	=displayvalue.ToString("F0");
                displayvalue 	  = 	MPPT_P_PV_ON_Delay;
                PV_ON_Delay_Set_TextBox.Text     =displayvalue.ToString("F0");
                displayvalue 	  = 	MPPT_P_PV_OFF_Delay;
                PV_OFF_Delay_Set_TextBox.Text 	        =displayvalue.ToString("F0");

                MPPT_RTX_Mark1 =3;
            }



        }


        /// <summary>
        /// Renders the inverter parameters and readings after each accepted CRC frame. Once both
        /// the 0xA2 and 0xA3 frames have been seen, it copies the parameters into the inverter
        /// setting boxes a single time.
        /// </summary>
        private void NBQ_Display()
        {
            float displayvalue = 0;
            switch (NBQ_ERR_Code)     //逆变机故障
            {
                case 1:      NBQ_ERR_Code_TextBox.Text = "功放管过流";        break;
                case 2:      NBQ_ERR_Code_TextBox.Text = "输出短路"  ;        break;
                case 3:      NBQ_ERR_Code_TextBox.Text = "负载过载"  ;        break;
                case 4:      NBQ_ERR_Code_TextBox.Text = "温度过高"  ;        break;
                case 5:      NBQ_ERR_Code_TextBox.Text = "电池电压过高";      break;
                case 6:      NBQ_ERR_Code_TextBox.Text = "电池电压过低";      break;
                case 7:      NBQ_ERR_Code_TextBox.Text = "功放线反接"  ;       break;
                case 8:      NBQ_ERR_Code_TextBox.Text = "输出电压低保护";     break;
                case 9:      NBQ_ERR_Code_TextBox.Text = "没配置出厂日期";      break;
                default:     NBQ_ERR_Code_TextBox.Text = "无故障"   ;         break;
            }

            
            displayvalue = NBQ_P_Power_Rating;                   //平台功率
            // Shown in tenths: 35 shows as 3.5, the reverse of command 112.
            NBQ_EDGL_TextBlock.Text = (displayvalue/10.0f).ToString("F1");

            displayvalue = NBQ_P_Battery_Number;                   //电池数量
            NBQ_DCSL_TextBlock.Text = displayvalue.ToString("F0");
            // Mode bytes are shown as label pairs: 0 gives one label and any other value gives the
            // other.
            if (NBQ_P_Work_Mode!=0)
            {
                NBQ_GZMS_TextBlock.Text = "电池优先";
            }
            else
            {
                NBQ_GZMS_TextBlock.Text = "市电优先";
            }
            if (NBQ_P_Charge_Mode!=0)
            {
                CDMS_TextBlock.Text = "光伏";
            }
            else
            {
                CDMS_TextBlock.Text = "光伏+市电";
            }
            if (NBQ_P_Standby_Mode!=0)
            {
                NBQ_DJMS_TextBlock.Text = "开";
            }
            else
            {
                NBQ_DJMS_TextBlock.Text = "关";
            }
            if (NBQ_P_AutoRestore_Mode!=0)
            {
                WRZS_TextBlock.Text = "开";
            }
            else
            {
                WRZS_TextBlock.Text = "关";
            }


             
            displayvalue        = NBQ_P_Float_Voltage;                  //浮充电压保护
            NBQ_FCDY_TextBlock.Text = displayvalue.ToString("F2");

            displayvalue       = NBQ_P_Discharge_Voltage;               //过放低保
            NBQ_GFBH_TextBlock.Text     = displayvalue.ToString("F2");
            // The discharge voltage also fills the DC-to-AC box, and below the recovery voltage
            // also fills the AC-to-DC box, since the set buttons treat each pair as one register.
            NBQ_DCAC_ZHDY_TextBlock.Text = displayvalue.ToString("F2");

            displayvalue       = NBQ_P_Discharge_Recovery;             //过放保护恢复

            NBQ_GFHF_TextBlock.Text = displayvalue.ToString("F2");
            NBQ_ACDC_ZHDY_TextBlock.Text = displayvalue.ToString("F2");

            displayvalue      =NBQ_P_AutoRestore_Voltage;             //旁路回差
            NBQ_KJDY_TextBlock.Text = displayvalue.ToString("F2");

            displayvalue       = NBQ_P_Charge_Current_Percent;  //充电电流
            NBQ_CDDL_TextBlock.Text = displayvalue.ToString("F0");
            displayvalue       = NBQ_P_Charge_AD_Limit;          //充电电流AD数量
            NBQ_CDAD_TextBlock.Text = displayvalue.ToString("F0");
           
            
            displayvalue            = NBQ_Input_Voltage;                //输入电压对应“市电电压”
            NBQ_SDDY_TextBlock.Text = displayvalue.ToString("F0");

            displayvalue            = NBQ_Output_Voltage;               //输出电压
            NBQ_SCDY_TextBlock.Text = displayvalue.ToString("F0");

            displayvalue            = NBQ_Frequency;             //输出频率对应“市电频率”
            NBQ_SCPL_TextBlock.Text = displayvalue.ToString("F0");

            displayvalue            = NBQ_Battery_Voltage;              //电池电压
            NBQ_DCDY_TextBlock.Text = displayvalue.ToString("F2");

            displayvalue            = NBQ_Battery_Capacity_Percentage;  //剩余容量
            NBQ_DCRL_TextBlock.Text = displayvalue.ToString("F0");

            displayvalue            = NBQ_FZGL;                        //负载功率
            NBQ_FZGL_TextBlock.Text = displayvalue.ToString("F0");

            if (NBQ_RTX_Mark==2)    //第1次读取参数，将读取的数据曾导入设置窗口
            {
                // The mark moves to 3 before the copy, which keeps the copy to a single time even
                // if more frames arrive.
                NBQ_RTX_Mark=3;
                displayvalue = NBQ_P_Power_Rating;    //额定功率
                NBQ_EDGL_Set_TextBox.Text = (displayvalue/10.0f).ToString("F1"); 

                displayvalue = NBQ_P_Battery_Number;  //电池数量
                NBQ_DCSL_Set_TextBox.Text = displayvalue.ToString("F0");

                //工作模式
                NBQ_GZMS_comboBox.SelectedValue = NBQ_P_Work_Mode;
                //充电模式
                NBQ_CDMS_comboBox.SelectedValue=NBQ_P_Charge_Mode;
                //待机模式
                NBQ_DJMS_comboBox.SelectedValue=NBQ_P_Standby_Mode;
                //无人值守
                NBQ_WRZS_comboBox.SelectedValue=NBQ_P_AutoRestore_Mode;

                displayvalue        = NBQ_P_Float_Voltage;                  //浮充电压保护
                NBQ_FCDY_Set_TextBox.Text = displayvalue.ToString("F2");

                displayvalue       = NBQ_P_Discharge_Voltage;               //过放低保
                NBQ_GFBH_Set_TextBox.Text = displayvalue.ToString("F2");
                NBQ_DCAC_ZHDY_Set_TextBox.Text = displayvalue.ToString("F2");

                displayvalue       = NBQ_P_Discharge_Recovery;              //过放保护恢复
                NBQ_GFHF_Set_TextBox.Text = displayvalue.ToString("F2");
                NBQ_ACDC_ZHDY_Set_TextBox.Text = displayvalue.ToString("F2");

                displayvalue      = NBQ_P_AutoRestore_Voltage;             //旁路回差
                NBQ_KJDY_Set_TextBox.Text = displayvalue.ToString("F2");

                displayvalue       = NBQ_P_Charge_Current_Percent;  //充电电流
                NBQ_CDDL_Set_TextBox.Text = displayvalue.ToString("F0");
                displayvalue       = NBQ_P_Charge_AD_Limit;          //充电电流AD数量
                NBQ_CDAD_Set_TextBox.Text = displayvalue.ToString("F0");
            }
            
        }

        /// <summary>
        /// Fills the setting combo boxes. Their values run 0, 1, 2 in item order, so the
        /// SelectedIndex that Send transmits equals the value. The baud-rate box is the exception:
        /// its codes 1 to 4 are read through SelectedValue for command 222, with a default of 4 for
        /// 9600.
        /// </summary>
        private void CSSZ_comboBox_Init()
        {
            IList<customer> Z_Buad_Rate = new List<customer>();
            Z_Buad_Rate.Add(new customer() { Z_Buad_Rate_Type = "1200", Z_Buad_Rate_Type_Value = "1" });
            Z_Buad_Rate.Add(new customer() { Z_Buad_Rate_Type = "2400", Z_Buad_Rate_Type_Value = "2" });
            Z_Buad_Rate.Add(new customer() { Z_Buad_Rate_Type = "4800", Z_Buad_Rate_Type_Value = "3" });
            Z_Buad_Rate.Add(new customer() { Z_Buad_Rate_Type = "9600", Z_Buad_Rate_Type_Value = "4" });
            Z_Buad_Rate_Set_ComCbobox.ItemsSource = Z_Buad_Rate;
            Z_Buad_Rate_Set_ComCbobox.DisplayMemberPath = "Z_Buad_Rate_Type";
            Z_Buad_Rate_Set_ComCbobox.SelectedValuePath = "Z_Buad_Rate_Type_Value";
            Z_Buad_Rate_Set_ComCbobox.SelectedValue = "4";

            IList<customer> MPPT_Battery_Type = new List<customer>();   //电池选项类型
            MPPT_Battery_Type.Add(new customer() { MPPT_Battery_Type = "铅酸免维护", MPPT_Battery_Type_Value = "0" });
            MPPT_Battery_Type.Add(new customer() { MPPT_Battery_Type = "胶体电池", MPPT_Battery_Type_Value = "1" });
            MPPT_Battery_Type.Add(new customer() { MPPT_Battery_Type = "铅酸液体", MPPT_Battery_Type_Value = "2" });
            MPPT_Battery_Type.Add(new customer() { MPPT_Battery_Type = "锂电", MPPT_Battery_Type_Value = "3" });
            DCLX_comboBox.ItemsSource = MPPT_Battery_Type;
            DCLX_comboBox.DisplayMemberPath = "MPPT_Battery_Type";
            DCLX_comboBox.SelectedValuePath = "MPPT_Battery_Type_Value";
            DCLX_comboBox.SelectedValue = "0";

            IList<customer> MPPT_SBFS_Type = new List<customer>();   //电池识别选项类型
            MPPT_SBFS_Type.Add(new customer() { MPPT_SBFS_Type = "自动识别", MPPT_SBFS_Value = "0" });
            MPPT_SBFS_Type.Add(new customer() { MPPT_SBFS_Type = "12V", MPPT_SBFS_Value = "1" });
            MPPT_SBFS_Type.Add(new customer() { MPPT_SBFS_Type = "24V", MPPT_SBFS_Value = "2" });
            MPPT_SBFS_Type.Add(new customer() { MPPT_SBFS_Type = "36V", MPPT_SBFS_Value = "3" });
            MPPT_SBFS_Type.Add(new customer() { MPPT_SBFS_Type = "48V", MPPT_SBFS_Value = "4" });
            MPPT_SBFS_Type.Add(new customer() { MPPT_SBFS_Type = "60V", MPPT_SBFS_Value = "5" });
            MPPT_SBFS_Type.Add(new customer() { MPPT_SBFS_Type = "72V", MPPT_SBFS_Value = "6" });
            MPPT_SBFS_Type.Add(new customer() { MPPT_SBFS_Type = "84V", MPPT_SBFS_Value = "7" });
            MPPT_SBFS_Type.Add(new customer() { MPPT_SBFS_Type = "96V", MPPT_SBFS_Value = "8" });
            MPPT_SBFS_Type.Add(new customer() { MPPT_SBFS_Type = "108V", MPPT_SBFS_Value = "9" });
            MPPT_SBFS_Type.Add(new customer() { MPPT_SBFS_Type = "120V", MPPT_SBFS_Value = "10" });
            MPPT_SBFS_Type.Add(new customer() { MPPT_SBFS_Type = "132V", MPPT_SBFS_Value = "11" });
            MPPT_SBFS_Type.Add(new customer() { MPPT_SBFS_Type = "144V", MPPT_SBFS_Value = "12" });
            MPPT_SBFS_Type.Add(new customer() { MPPT_SBFS_Type = "156V", MPPT_SBFS_Value = "13" });
            MPPT_SBFS_Type.Add(new customer() { MPPT_SBFS_Type = "168V", MPPT_SBFS_Value = "14" });
            MPPT_SBFS_Type.Add(new customer() { MPPT_SBFS_Type = "180V", MPPT_SBFS_Value = "15" });
            MPPT_SBFS_Type.Add(new customer() { MPPT_SBFS_Type = "192V", MPPT_SBFS_Value = "16" });
            SBFS_comboBox.ItemsSource = MPPT_SBFS_Type;
            SBFS_comboBox.DisplayMemberPath = "MPPT_SBFS_Type";
            SBFS_comboBox.SelectedValuePath = "MPPT_SBFS_Value";
            SBFS_comboBox.SelectedValue = "0";

            IList<customer> MPPT_SCKZ_Type = new List<customer>();   //输出控制选项类型
            MPPT_SCKZ_Type.Add(new customer() { MPPT_SCKZ_Type = "关闭", MPPT_SCKZ_Value = "0" });
            MPPT_SCKZ_Type.Add(new customer() { MPPT_SCKZ_Type = "自动", MPPT_SCKZ_Value = "1" });
            MPPT_SCKZ_Type.Add(new customer() { MPPT_SCKZ_Type = "时控", MPPT_SCKZ_Value = "2" });
            MPPT_SCKZ_Type.Add(new customer() { MPPT_SCKZ_Type = "光控", MPPT_SCKZ_Value = "3" });
            MPPT_SCKZ_Type.Add(new customer() { MPPT_SCKZ_Type = "远程控制", MPPT_SCKZ_Value = "4" });
            SCKZ_comboBox.ItemsSource = MPPT_SCKZ_Type;
            SCKZ_comboBox.DisplayMemberPath = "MPPT_SCKZ_Type";
            SCKZ_comboBox.SelectedValuePath = "MPPT_SCKZ_Value";
            SCKZ_comboBox.SelectedValue = "0";

            IList<customer> NBQ_GZMS_Type = new List<customer>();   //工作类型
            NBQ_GZMS_Type.Add(new customer() { NBQ_GZMS_Type = "市电优先", NBQ_GZMS_Value = "0" });
            NBQ_GZMS_Type.Add(new customer() { NBQ_GZMS_Type = "电池优先", NBQ_GZMS_Value = "1" });
            NBQ_GZMS_comboBox.ItemsSource = NBQ_GZMS_Type;
            NBQ_GZMS_comboBox.DisplayMemberPath = "NBQ_GZMS_Type";
            NBQ_GZMS_comboBox.SelectedValuePath = "NBQ_GZMS_Value";
            NBQ_GZMS_comboBox.SelectedValue = "0";

            IList<customer> NBQ_CDMS_Type = new List<customer>();   //充电模式
            NBQ_CDMS_Type.Add(new customer() { NBQ_CDMS_Type = "市电+PV", NBQ_CDMS_Value = "0" });
            NBQ_CDMS_Type.Add(new customer() { NBQ_CDMS_Type = "PV充电", NBQ_CDMS_Value = "1" });
            NBQ_CDMS_comboBox.ItemsSource = NBQ_CDMS_Type;
            NBQ_CDMS_comboBox.DisplayMemberPath = "NBQ_CDMS_Type";
            NBQ_CDMS_comboBox.SelectedValuePath = "NBQ_CDMS_Value";
            NBQ_CDMS_comboBox.SelectedValue = "0";

            IList<customer> NBQ_DJMS_Type = new List<customer>();   //待机模式
            NBQ_DJMS_Type.Add(new customer() { NBQ_DJMS_Type = "关", NBQ_DJMS_Value = "0" });
            NBQ_DJMS_Type.Add(new customer() { NBQ_DJMS_Type = "开", NBQ_DJMS_Value = "1" });
            NBQ_DJMS_comboBox.ItemsSource = NBQ_DJMS_Type;
            NBQ_DJMS_comboBox.DisplayMemberPath = "NBQ_DJMS_Type";
            NBQ_DJMS_comboBox.SelectedValuePath = "NBQ_DJMS_Value";
            NBQ_DJMS_comboBox.SelectedValue = "0";

            IList<customer> NBQ_WRZS_Type = new List<customer>();   //无人值守
            NBQ_WRZS_Type.Add(new customer() { NBQ_WRZS_Type = "关", NBQ_WRZS_Value = "0" });
            NBQ_WRZS_Type.Add(new customer() { NBQ_WRZS_Type = "开", NBQ_WRZS_Value = "1" });
            NBQ_WRZS_comboBox.ItemsSource = NBQ_WRZS_Type;
            NBQ_WRZS_comboBox.DisplayMemberPath = "NBQ_WRZS_Type";
            NBQ_WRZS_comboBox.SelectedValuePath = "NBQ_WRZS_Value";
            NBQ_WRZS_comboBox.SelectedValue = "0";
        }



        /// <summary>
        /// Set buttons only queue a command code and beep. The next Send builds the frame from the
        /// box contents at that moment, and a second click before then replaces the first.
        /// </summary>
        private void DCLX_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =9;
            System.Media.SystemSounds.Beep.Play();
        }

        private void SBFS_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =10;
            System.Media.SystemSounds.Beep.Play();
        }

        private void SCKZ_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =12;
            System.Media.SystemSounds.Beep.Play();
        }

        private void SKBZ_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =18;
            System.Media.SystemSounds.Beep.Play();
        }

        private void JCDY_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =33;
            System.Media.SystemSounds.Beep.Play();
        }

        private void FCDY_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =34;
            System.Media.SystemSounds.Beep.Play();
        }

        private void GFBH_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =35;
            System.Media.SystemSounds.Beep.Play();
        }

        private void YJDL_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =36;
            System.Media.SystemSounds.Beep.Play();
        }

        private void SDDL_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =37;
            System.Media.SystemSounds.Beep.Play();
        }

        private void GFHF_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =38;
            System.Media.SystemSounds.Beep.Play();
        }

        private void GYBH_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =39;
            System.Media.SystemSounds.Beep.Play();
        }

        private void GYHF_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =40;
            System.Media.SystemSounds.Beep.Play();
        }

        private void PV_ON_VOL_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =41;
            System.Media.SystemSounds.Beep.Play();
        }

        private void PV_OFF_VOL_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =42;
            System.Media.SystemSounds.Beep.Play();
        }

        private void PV_ON_Delay_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =43;
            System.Media.SystemSounds.Beep.Play();
        }

        private void PV_OFF_Delay_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =44;
            System.Media.SystemSounds.Beep.Play();
        }

        private void Time1_ON_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =45;
            System.Media.SystemSounds.Beep.Play();
        }

        private void Time1_OFF_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =46;
            System.Media.SystemSounds.Beep.Play();
        }

        private void Time2_ON_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =47;
            System.Media.SystemSounds.Beep.Play();
        }

        private void Time2_OFF_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =48;
            System.Media.SystemSounds.Beep.Play();
        }

        private void SYS_Time_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =223;
            System.Media.SystemSounds.Beep.Play();
        }

        /// <summary>
        /// Key filter for the numeric boxes. Any key with Shift held is blocked. Otherwise only the
        /// digits on either row, Delete, Backspace, Tab, Enter and the main period key pass, since
        /// the numeric pad decimal key is not in the list.
        /// </summary>
        private void SetKey(object sender, KeyEventArgs e) //屏蔽非数字键
        {
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
            {
                e.Handled = true;
            }
            else
            {
                if (!((e.Key >= Key.D0 && e.Key <= Key.D9) //不允许非数字键
                    || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
                    || e.Key == Key.Delete
                    || e.Key == Key.Back
                    || e.Key == Key.Tab
                    || e.Key == Key.Enter
                    || e.Key == Key.OemPeriod))  //允许小数点
                {
                    e.Handled = true;
                }
            }

        }

        /// <summary>
        /// When bit 0x40 (charging blocked) is set, this queues 193, control 01; otherwise it
        /// queues 194, control 02.
        /// </summary>
        private void Control_Charge_button_Click(object sender, RoutedEventArgs e)
        {
            if ((MPPT_State_Charge & 0x40) != 0)
            {
                Send_Set_Command =193;
            }
            else
            {
                Send_Set_Command =194;
            }
            System.Media.SystemSounds.Beep.Play();
        }

        /// <summary>
        /// When bit 0x02 is set, this queues 196, control 04; when it is clear, it queues 195,
        /// control 03.
        /// </summary>
        private void Control_DC_Output_button_Click(object sender, RoutedEventArgs e)
        {
            if ((MPPT_State_Control & 0x02) != 0)
            {
                Send_Set_Command =196;
            }
            else
            {
                Send_Set_Command =195;
            }
            System.Media.SystemSounds.Beep.Play();
        }

        private void Control_Sound_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =197;
            System.Media.SystemSounds.Beep.Play();
        }

        private void Control_Backlight_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =198;
            System.Media.SystemSounds.Beep.Play();
        }

        private void XHBM_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =17;
            System.Media.SystemSounds.Beep.Play();
        }

        /// <summary>
        /// Starts the rate sequence at step 1. The command takes five Send calls: four that send at
        /// 1200, 2400, 4800 and 9600, and one that switches to the chosen rate.
        /// </summary>
        private void Z_Buad_Rate_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =222;
            Z_Buad_Rate_Count=1;
            System.Media.SystemSounds.Beep.Play();
        }

        private void NBQ_EDGL_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =112;
            System.Media.SystemSounds.Beep.Play();
        }

        private void NBQ_DCSL_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =113;
            System.Media.SystemSounds.Beep.Play();
        }

        private void NBQ_GZMS_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =128;
            System.Media.SystemSounds.Beep.Play();
        }

        private void NBQ_CDMS_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =129;
            System.Media.SystemSounds.Beep.Play();
        }

        private void NBQ_DJMS_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =130;
            System.Media.SystemSounds.Beep.Play();
        }

        private void NBQ_WRZS_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =131;
            System.Media.SystemSounds.Beep.Play();
        }

        private void NBQ_DCAC_ZHDY_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =144;
            System.Media.SystemSounds.Beep.Play();
        }

        private void NBQ_ACDC_ZHDY_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =145;
            System.Media.SystemSounds.Beep.Play();
        }

        private void NBQ_FCDY_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =146;
            System.Media.SystemSounds.Beep.Play();
        }

        private void NBQ_CDDL_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =147;
            System.Media.SystemSounds.Beep.Play();
        }

        /// <summary>
        /// Each of these two buttons copies its box into the box that Send reads for the shared
        /// command before queueing it.
        /// </summary>
        private void NBQ_GFBH_Set_button_Click(object sender, RoutedEventArgs e)
        {
            NBQ_DCAC_ZHDY_Set_TextBox.Text = NBQ_GFBH_Set_TextBox.Text;//与144同一寄存器
            Send_Set_Command =144;
            System.Media.SystemSounds.Beep.Play();
        }

        private void NBQ_GFHF_Set_button_Click(object sender, RoutedEventArgs e)
        {
            NBQ_ACDC_ZHDY_Set_TextBox.Text = NBQ_GFHF_Set_TextBox.Text;//与145同一寄存器
            Send_Set_Command =145;
            System.Media.SystemSounds.Beep.Play();
        }

        private void NBQ_KJDY_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =148;
            System.Media.SystemSounds.Beep.Play();
        }

        private void NBQ_CDAD_Set_button_Click(object sender, RoutedEventArgs e)
        {
            Send_Set_Command =114;
            System.Media.SystemSounds.Beep.Play();
        }

        /// <summary>
        /// The three mode boxes exclude each other. Send tests the MPPT box first, then
        /// MPPT_Inverter, and treats Inverter alone the same as no box checked.
        /// </summary>
        private void MPPT_checkBox_Checked(object sender, RoutedEventArgs e)
        {
            if (MPPT_checkBox.IsChecked == true)
            {
                Inverter_checkBox.IsChecked =false;
                MPPT_Inverter_checkBox.IsChecked =false;
            }
        }

        private void MPPT_Inverter_checkBox_Checked(object sender, RoutedEventArgs e)
        {
            if (MPPT_Inverter_checkBox.IsChecked == true)
            {
                MPPT_checkBox.IsChecked =false;
                Inverter_checkBox.IsChecked =false;
            }
        }

        private void Inverter_checkBox_Checked(object sender, RoutedEventArgs e)
        {
            if (Inverter_checkBox.IsChecked == true)
            {
                MPPT_checkBox.IsChecked =false;
                MPPT_Inverter_checkBox.IsChecked =false;
            }
        }
    }
    


}
