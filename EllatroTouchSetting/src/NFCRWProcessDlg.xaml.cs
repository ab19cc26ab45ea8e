/*
 * Runs one background thread that either reads a driver's NFC memory or writes a configuration to
 * it, and shows its progress through ProcessDlgVM. In read mode the thread reads a 48-byte header
 * and picks one of the hard-coded bank layouts from its first byte, or from the byte at offset
 * 0x2B. It then reads every bank in that layout. In write mode the thread reads the driver, checks
 * that its SAP and EEPROM version match the configuration, writes it, and in continuous mode
 * counts each pass in a local SQLite store. The thread and the window share loopThread:
 * Window_Closing clears it and waits for the thread, and NfcProcess hands it back to the read and
 * write routines. After a success the thread starts a one-second timer that closes the window, and
 * the success flag becomes the DialogResult.
 */
using Ellatro.TouchSetting.ViewModel;
using NfcReadWrite.JsonConfigure;
using NfcReadWrite.NfcHandle;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Threading;
using System.Windows;

namespace Ellatro.TouchSetting
{
    /// <summary>
    /// Interaction logic for NFCRWProcessDlg.xaml
    /// </summary>
    public partial class NFCRWProcessDlg : Window
    {
        /// <summary>
        /// Read-mode constructor. It binds the view model, prepares the read thread and starts it
        /// at once, so the read begins as soon as the dialog is created.
        /// </summary>
        public NFCRWProcessDlg()
        {
            InitializeComponent();

            // Binding to processDlgVM lets the window show the PopupMessage and ProgressValue that
            // the background thread sets through NfcProcess.
            this.DataContext = this.processDlgVM;

            this.processThread = new Thread(this.ProcessReadThread);
            // A background thread does not keep the process alive if the application exits while
            // the dialog is still waiting for a tag.
            this.processThread.IsBackground = true;

            // This layout-less RWBankInfo is only used for the header probe; ProcessReadThread
            // replaces it with one built from the detected layout.
            this.ReadBankInfo = new RWBankInfo();

            // Each instance subscribes the Tick handler exactly once, because the write-mode
            // constructor calls WriteInit and does not chain to this constructor.
            this.timer.Tick += new EventHandler(this.closeTimer);
            // One second gives the user time to read the final success message before closeTimer
            // closes the window.
            this.timer.Interval = new TimeSpan(0, 0, 1); 
            
            // The thread starts last, so every field it reads has already been assigned.
            this.processThread.Start();
        }

        /// <summary>
        /// Write-mode setup shared by the public write constructor. It stores the handle and mode,
        /// builds WriteBankInfo from the handle and the pre-write callback, and then starts
        /// ProcessWriteThread. As in the read constructor, Start comes after all the fields the
        /// thread reads.
        /// </summary>
        private void WriteInit(ConfigureReadWrite writeHandle, RWBankInfo.UpdateDataPreHanldeFunc updateDataPreHanldeFunc, bool continueWrite)
        {
            this.DataContext = this.processDlgVM;

            this.processThread = new Thread(this.ProcessWriteThread);
            this.processThread.IsBackground = true;

            this.writeHandle = writeHandle;
            // When true, the write thread keeps taking drivers one after another instead of
            // stopping after the first success.
            this.continueWrite = continueWrite;

            this.timer.Tick += new EventHandler(this.closeTimer);
            this.timer.Interval = new TimeSpan(0, 0, 1);
            // WriteBankInfo is built from the same handle that the write thread later reads Sap
            // and WriteReadArray from, so the layout and the expected values stay consistent.
            this.WriteBankInfo = new RWBankInfo(writeHandle, updateDataPreHanldeFunc);
            this.updateDataPreHanldeFunc = updateDataPreHanldeFunc;

            this.processThread.Start();
        }

        /// <summary>
        /// Write-mode constructor. contentID and configFile are stored before WriteInit starts the
        /// thread, because the record methods read them when a continuous write succeeds. With the
        /// default continueWrite of false, the dialog writes one driver and then closes.
        /// </summary>
        public NFCRWProcessDlg(ConfigureReadWrite writeHandle, RWBankInfo.UpdateDataPreHanldeFunc updateDataPreHanldeFunc,
            string contentID, string configFile, bool continueWrite = false)
        {
            InitializeComponent();

            this.contentID = contentID;
            this.configFile = configFile;
            this.WriteInit(writeHandle, updateDataPreHanldeFunc, continueWrite);
        }


        public RWBankInfo ReadBankInfo { get; set; }

        public RWBankInfo WriteBankInfo { get; set; }

        /// <summary>
        /// Set by the write thread only after its loop ends, so a caller can tell when the thread
        /// has finished touching the tag.
        /// </summary>
        public bool WriteStopped
        {
            get
            {
                return this.writeStopped;
            }
        }

        /// <summary>
        /// Same flag that Window_Closing copies into DialogResult; it is set by whichever thread
        /// mode ran.
        /// </summary>
        public bool WriteSuccess
        {
            get
            {
                return this.success;
            }
        }

        #region private member
        private ProcessDlgVM processDlgVM = new ProcessDlgVM();

        /// <summary>
        /// Cleared only by Window_Closing. Both thread loops test it, and NfcProcess returns it, so
        /// a close request reaches both the loop and the routines inside RWBankInfo.
        /// </summary>
        private bool loopThread = true;

        /// <summary>
        /// Created with the window, so its Tick runs on the UI dispatcher, which is where Close
        /// must be called.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// Set once a read, or at least one write, has succeeded; nothing in this class resets it.
        /// </summary>
        private bool success = false;

        private bool writeStopped = false;

        private bool continueWrite = false;

        /// <summary>
        /// Counts successful writes. In continuous mode it is overwritten with the database count
        /// after each pass, so it shows the stored total rather than this session's tally.
        /// </summary>
        private int WriteNumber = 0;

        private ConfigureReadWrite writeHandle;

        /// <summary>
        /// Layout picked from the header byte by the read thread; it stays null when the byte
        /// matches no known type.
        /// </summary>
        private ConfigureReadWrite readHandle;

        private Thread processThread;

        private RWBankInfo.UpdateDataPreHanldeFunc updateDataPreHanldeFunc;

        /// <summary>
        /// contentID and configFile are only written into the burn records and used to count them;
        /// the read path never touches them.
        /// </summary>
        private string contentID;

        private string configFile;
        #endregion

        /// <summary>
        /// Tick handler started after a success. Close raises Window_Closing, which stops and joins
        /// the thread.
        /// </summary>
        private void closeTimer(object sender, EventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// Fallback lookup used when the bank-type byte is 0xFF. Only 0xC0 maps to a layout; 0x00,
        /// 0xFF and any other value give null.
        /// </summary>
        private ConfigureReadWrite FakeConfigureWriteForIdCode(byte idCode)
        {
            switch (idCode)
            {
                case 0x00:
                case 0xFF:
                    return null;
                case 0xC0:
                    return this.FakeConfigureWriteForTraic2Ch05Banks();
            }

            return null;
        }

        /// <summary>
        /// Picks a layout from the high nibble of the bank-type byte. For 0x70 and 0xB0 it also
        /// checks the low nibble. For example, 0x35 masks to 0x30 and gives the five-bank layout,
        /// and 0x23 gives the same. 0x71 gives the second seven-bank four-channel layout. A nibble
        /// of 0x40 or 0xC0 and above, or 0x00, returns null.
        /// </summary>
        private ConfigureReadWrite FakeConfigureWrite(byte bankType)
        {
            int high = bankType & 0xf0;

            switch (high)
            {
                case 0x00:
                    return null;
                case 0x10:
                    return this.FakeConfigureWrite();
                case 0x20:
                case 0x30:
                    return this.FakeConfigureWriteFor5Banks();
                case 0x50:
                    return this.FakeConfigureWriteFor6BanksCh1D4i();
                case 0x60:
                    return this.FakeConfigureWriteFor6BanksD4i();
                // Within the 0x70 group only the exact values 0x70 and 0x71 are known; for
                // example, 0x72 falls to default and returns null.
                case 0x70:
                    {
                        switch (bankType)
                        {
                            case 0x70:
                                return this.FakeConfigureWriteFor7Banks4Channel();
                            case 0x71:
                                return this.FakeConfigureWriteFor7Banks4Channel1();
                            default:
                                return null;
                        }
                    }                    
                case 0x80:
                    return this.FakeConfigureWriteFor8Banks4Channel();
                case 0x90:
                    return this.FakeConfigureWriteFor5Banks2ChAnd4Ch();
                case 0xA0:
                    return this.FakeConfigureWriteFor7BanksD4iLutron();
                // Same exact-match rule as 0x70: 0xB0 and 0xB1 map to layouts, and 0xB2 to 0xBF
                // return null.
                case 0xB0:
                    {
                        switch (bankType)
                        {
                            case 0xB0:
                                return this.FakeConfigureWriteFor7BanksD4iLutronV2();
                            case 0xB1:
                                return this.FakeConfigureWriteFor7Banks5Chan();
                            default:
                                return null;
                        }
                    }
            }

            return null;
        }

        /// <summary>
        /// Three-bank layout. The banks are contiguous (0+64=64, 64+16=80, 80+176=256), and every
        /// bank has a backup copy at its own address plus 256, giving 256, 320 and 336. In this
        /// layout and in every layout below, the SAP field is a string in bank 0 at address 22.
        /// </summary>
        private ConfigureReadWrite FakeConfigureWrite()
        {
            HandleRWContent sapRW = new HandleRWContent
            {
                Name = "sap",
                BankNo = 0x00,
                Address = 22,
                Type = "string",
                Value = "4529222000477"
            };

            List<BankConfigure> bankConfigures = new List<BankConfigure>();
            
            BankConfigure bank = new BankConfigure
            {
                Name = "Bank0",
                BankNo = 0x00,
                Address = 0,
                Length = 64,
                BackUpAddress = 256
            };

            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank1",
                BankNo = 0x01,
                Address = 64,
                Length = 16,
                BackUpAddress = 320
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank2",
                BankNo = 0x02,
                Address = 80,
                Length = 176,
                BackUpAddress = 336
            };
            bankConfigures.Add(bank);

            ConfigureReadWrite driver = new ConfigureReadWrite
            {
                Name = "test cw",
                Sap = sapRW,
                BankConfigureArray = bankConfigures
            };
            return driver;

        }

        /// <summary>
        /// Five-bank layout with contiguous banks: 0+48=48, 48+80=128, 128+48=176 and 176+160=336.
        /// Only the last bank has a backup address, and it sits directly after that bank at
        /// 336+32=368.
        /// </summary>
        private ConfigureReadWrite FakeConfigureWriteFor5Banks()
        {
            HandleRWContent sapRW = new HandleRWContent
            {
                Name = "sap",
                BankNo = 0x00,
                Address = 22,
                Type = "string",
                Value = "4529222000477"
            };

            List<BankConfigure> bankConfigures = new List<BankConfigure>();

            BankConfigure bank = new BankConfigure
            {
                Name = "Bank0",
                BankNo = 0x00,
                Address = 0,
                Length = 48,
            };

            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank1",
                BankNo = 0x01,
                Address = 48,
                Length = 80,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank2",
                BankNo = 0x02,
                Address = 128,
                Length = 48,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank3",
                BankNo = 0x03,
                Address = 176,
                Length = 160,
            };
            bankConfigures.Add(bank);

            // The backup of this final 32-byte bank starts right where the bank ends (336+32=368),
            // a pattern repeated in every later layout that has a backup.
            bank = new BankConfigure
            {
                Name = "Bank4",
                BankNo = 0x04,
                Address = 336,
                Length = 32,
                BackUpAddress = 368
            };
            bankConfigures.Add(bank);

            ConfigureReadWrite driver = new ConfigureReadWrite
            {
                Name = "test cw",
                Sap = sapRW,
                BankConfigureArray = bankConfigures
            };
            return driver;
        }

        /// <summary>
        /// Five banks in a larger layout: 0, 48, 240 (48+192), 312 (240+72) and 480 (312+168). The
        /// last 32-byte bank is backed up at 480+32=512.
        /// </summary>
        private ConfigureReadWrite FakeConfigureWriteFor5Banks2ChAnd4Ch()
        {
            HandleRWContent sapRW = new HandleRWContent
            {
                Name = "sap",
                BankNo = 0x00,
                Address = 22,
                Type = "string",
                Value = "4529222000477"
            };

            List<BankConfigure> bankConfigures = new List<BankConfigure>();

            BankConfigure bank = new BankConfigure
            {
                Name = "Bank0",
                BankNo = 0x00,
                Address = 0,
                Length = 48,
            };

            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank1",
                BankNo = 0x01,
                Address = 48,
                Length = 192,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank2",
                BankNo = 0x02,
                Address = 240,
                Length = 72,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank3",
                BankNo = 0x03,
                Address = 312,
                Length = 168,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank4",
                BankNo = 0x04,
                Address = 480,
                Length = 32,
                BackUpAddress = 512
            };
            bankConfigures.Add(bank);

            ConfigureReadWrite driver = new ConfigureReadWrite
            {
                Name = "test cw",
                Sap = sapRW,
                BankConfigureArray = bankConfigures
            };
            return driver;
        }

        /// <summary>
        /// Six contiguous banks at 0, 48, 240, 288, 352 and 400. The final 32-byte bank is backed
        /// up at 400+32=432.
        /// </summary>
        private ConfigureReadWrite FakeConfigureWriteFor6BanksCh1D4i()
        {
            HandleRWContent sapRW = new HandleRWContent
            {
                Name = "sap",
                BankNo = 0x00,
                Address = 22,
                Type = "string",
                Value = "4529222000477"
            };

            List<BankConfigure> bankConfigures = new List<BankConfigure>();

            BankConfigure bank = new BankConfigure
            {
                Name = "Bank0",
                BankNo = 0x00,
                Address = 0,
                Length = 48,
            };

            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank1",
                BankNo = 0x01,
                Address = 48,
                Length = 192,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank2",
                BankNo = 0x02,
                Address = 240,
                Length = 48,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank3",
                BankNo = 0x03,
                Address = 288,
                Length = 64,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank4",
                BankNo = 0x04,
                Address = 352,
                Length = 48,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank5",
                BankNo = 0x05,
                Address = 400,
                Length = 32,
                BackUpAddress = 432
            };
            bankConfigures.Add(bank);

            ConfigureReadWrite driver = new ConfigureReadWrite
            {
                Name = "test cw",
                Sap = sapRW,
                BankConfigureArray = bankConfigures
            };
            return driver;
        }

        /// <summary>
        /// Differs from the previous layout only in bank 3, which is 160 bytes instead of 64. That
        /// shifts bank 4 to 448 and bank 5 to 496, with its backup at 496+32=528.
        /// </summary>
        private ConfigureReadWrite FakeConfigureWriteFor6BanksD4i()
        {
            HandleRWContent sapRW = new HandleRWContent
            {
                Name = "sap",
                BankNo = 0x00,
                Address = 22,
                Type = "string",
                Value = "4529222000477"
            };

            List<BankConfigure> bankConfigures = new List<BankConfigure>();

            BankConfigure bank = new BankConfigure
            {
                Name = "Bank0",
                BankNo = 0x00,
                Address = 0,
                Length = 48,
            };

            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank1",
                BankNo = 0x01,
                Address = 48,
                Length = 192,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank2",
                BankNo = 0x02,
                Address = 240,
                Length = 48,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank3",
                BankNo = 0x03,
                Address = 288,
                Length = 160,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank4",
                BankNo = 0x04,
                Address = 448,
                Length = 48,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank5",
                BankNo = 0x05,
                Address = 496,
                Length = 32,
                BackUpAddress = 528
            };
            bankConfigures.Add(bank);

            ConfigureReadWrite driver = new ConfigureReadWrite
            {
                Name = "test cw",
                Sap = sapRW,
                BankConfigureArray = bankConfigures
            };
            return driver;
        }

        /// <summary>
        /// Extends the six-bank D4i layout with a 144-byte bank 5 at 496. The 32-byte bank 6 is at
        /// 640 and its backup at 672.
        /// </summary>
        private ConfigureReadWrite FakeConfigureWriteFor7BanksD4iLutron()
        {
            HandleRWContent sapRW = new HandleRWContent
            {
                Name = "sap",
                BankNo = 0x00,
                Address = 22,
                Type = "string",
                Value = "4529222000477"
            };

            List<BankConfigure> bankConfigures = new List<BankConfigure>();

            BankConfigure bank = new BankConfigure
            {
                Name = "Bank0",
                BankNo = 0x00,
                Address = 0,
                Length = 48,
            };

            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank1",
                BankNo = 0x01,
                Address = 48,
                Length = 192,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank2",
                BankNo = 0x02,
                Address = 240,
                Length = 48,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank3",
                BankNo = 0x03,
                Address = 288,
                Length = 160,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank4",
                BankNo = 0x04,
                Address = 448,
                Length = 48,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank5",
                BankNo = 0x05,
                Address = 496,
                Length = 144,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank6",
                BankNo = 0x06,
                Address = 640,
                Length = 32,
                BackUpAddress = 672
            };
            bankConfigures.Add(bank);

            ConfigureReadWrite driver = new ConfigureReadWrite
            {
                Name = "test cw",
                Sap = sapRW,
                BankConfigureArray = bankConfigures
            };
            return driver;
        }

        /// <summary>
        /// Same as the previous layout except that bank 5 is 272 bytes, which moves bank 6 to
        /// 496+272=768 and its backup to 800.
        /// </summary>
        private ConfigureReadWrite FakeConfigureWriteFor7BanksD4iLutronV2()
        {
            HandleRWContent sapRW = new HandleRWContent
            {
                Name = "sap",
                BankNo = 0x00,
                Address = 22,
                Type = "string",
                Value = "4529222000477"
            };

            List<BankConfigure> bankConfigures = new List<BankConfigure>();

            BankConfigure bank = new BankConfigure
            {
                Name = "Bank0",
                BankNo = 0x00,
                Address = 0,
                Length = 48,
            };

            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank1",
                BankNo = 0x01,
                Address = 48,
                Length = 192,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank2",
                BankNo = 0x02,
                Address = 240,
                Length = 48,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank3",
                BankNo = 0x03,
                Address = 288,
                Length = 160,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank4",
                BankNo = 0x04,
                Address = 448,
                Length = 48,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank5",
                BankNo = 0x05,
                Address = 496,
                Length = 272,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank6",
                BankNo = 0x06,
                Address = 768,
                Length = 32,
                BackUpAddress = 800
            };
            bankConfigures.Add(bank);

            ConfigureReadWrite driver = new ConfigureReadWrite
            {
                Name = "test cw",
                Sap = sapRW,
                BankConfigureArray = bankConfigures
            };
            return driver;
        }

        /// <summary>
        /// Seven contiguous banks ending at 896+48=944. No bank here sets a backup address, unlike
        /// every other layout.
        /// </summary>
        private ConfigureReadWrite FakeConfigureWriteFor7Banks5Chan()
        {
            HandleRWContent sapRW = new HandleRWContent
            {
                Name = "sap",
                BankNo = 0x00,
                Address = 22,
                Type = "string",
                Value = "4529222000477"
            };

            List<BankConfigure> bankConfigures = new List<BankConfigure>();

            BankConfigure bank = new BankConfigure
            {
                Name = "Bank0",
                BankNo = 0x00,
                Address = 0,
                Length = 48,
            };

            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank1",
                BankNo = 0x01,
                Address = 48,
                Length = 208,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank2",
                BankNo = 0x02,
                Address = 256,
                Length = 128,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank3",
                BankNo = 0x03,
                Address = 384,
                Length = 256,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank4",
                BankNo = 0x04,
                Address = 640,
                Length = 208,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank5",
                BankNo = 0x05,
                Address = 848,
                Length = 48,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank6",
                BankNo = 0x06,
                Address = 896,
                Length = 48,
            };
            bankConfigures.Add(bank);

            ConfigureReadWrite driver = new ConfigureReadWrite
            {
                Name = "test cw",
                Sap = sapRW,
                BankConfigureArray = bankConfigures
            };
            return driver;
        }

        /// <summary>
        /// Eight contiguous banks at 0, 48, 192, 256, 352, 528, 704 and 768. The final 32-byte bank
        /// is backed up at 768+32=800.
        /// </summary>
        private ConfigureReadWrite FakeConfigureWriteFor8Banks4Channel()
        {
            HandleRWContent sapRW = new HandleRWContent
            {
                Name = "sap",
                BankNo = 0x00,
                Address = 22,
                Type = "string",
                Value = "4529222000477"
            };

            List<BankConfigure> bankConfigures = new List<BankConfigure>();

            BankConfigure bank = new BankConfigure
            {
                Name = "Bank0",
                BankNo = 0x00,
                Address = 0,
                Length = 48,
            };

            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank1",
                BankNo = 0x01,
                Address = 48,
                Length = 144,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank2",
                BankNo = 0x02,
                Address = 192,
                Length = 64,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank3",
                BankNo = 0x03,
                Address = 256,
                Length = 96,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank4",
                BankNo = 0x04,
                Address = 352,
                Length = 176,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank5",
                BankNo = 0x05,
                Address = 528,
                Length = 176,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank6",
                BankNo = 0x06,
                Address = 704,
                Length = 64,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank7",
                BankNo = 0x07,
                Address = 768,
                BackUpAddress = 800,
                Length = 32
            };
            bankConfigures.Add(bank);

            ConfigureReadWrite driver = new ConfigureReadWrite
            {
                Name = "test cw",
                Sap = sapRW,
                BankConfigureArray = bankConfigures
            };
            return driver;
        }

        /// <summary>
        /// Seven contiguous banks. Bank 4 is 128 bytes at 528, bank 5 is at 656, and bank 6 is at
        /// 704 with its backup at 704+32=736.
        /// </summary>
        private ConfigureReadWrite FakeConfigureWriteFor7Banks4Channel()
        {
            HandleRWContent sapRW = new HandleRWContent
            {
                Name = "sap",
                BankNo = 0x00,
                Address = 22,
                Type = "string",
                Value = "4529222000477"
            };

            List<BankConfigure> bankConfigures = new List<BankConfigure>();

            BankConfigure bank = new BankConfigure
            {
                Name = "Bank0",
                BankNo = 0x00,
                Address = 0,
                Length = 48,
            };

            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank1",
                BankNo = 0x01,
                Address = 48,
                Length = 208,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank2",
                BankNo = 0x02,
                Address = 256,
                Length = 64,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank3",
                BankNo = 0x03,
                Address = 320,
                Length = 208,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank4",
                BankNo = 0x04,
                Address = 528,
                Length = 128,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank5",
                BankNo = 0x05,
                Address = 656,
                Length = 48,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank6",
                BankNo = 0x06,
                Address = 704,
                Length = 32,
                BackUpAddress = 736
            };
            bankConfigures.Add(bank);

            ConfigureReadWrite driver = new ConfigureReadWrite
            {
                Name = "test cw",
                Sap = sapRW,
                BankConfigureArray = bankConfigures
            };
            return driver;
        }

        /// <summary>
        /// Same as the previous layout except that bank 4 is 208 bytes. That moves bank 5 to 736
        /// and bank 6 to 784, with its backup at 816.
        /// </summary>
        private ConfigureReadWrite FakeConfigureWriteFor7Banks4Channel1()
        {
            HandleRWContent sapRW = new HandleRWContent
            {
                Name = "sap",
                BankNo = 0x00,
                Address = 22,
                Type = "string",
                Value = "4529222000477"
            };

            List<BankConfigure> bankConfigures = new List<BankConfigure>();

            BankConfigure bank = new BankConfigure
            {
                Name = "Bank0",
                BankNo = 0x00,
                Address = 0,
                Length = 48,
            };

            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank1",
                BankNo = 0x01,
                Address = 48,
                Length = 208,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank2",
                BankNo = 0x02,
                Address = 256,
                Length = 64,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank3",
                BankNo = 0x03,
                Address = 320,
                Length = 208,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank4",
                BankNo = 0x04,
                Address = 528,
                Length = 208,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank5",
                BankNo = 0x05,
                Address = 736,
                Length = 48,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank6",
                BankNo = 0x06,
                Address = 784,
                Length = 32,
                BackUpAddress = 816
            };
            bankConfigures.Add(bank);

            ConfigureReadWrite driver = new ConfigureReadWrite
            {
                Name = "test cw",
                Sap = sapRW,
                BankConfigureArray = bankConfigures
            };
            return driver;
        }

        /// <summary>
        /// Only layout reached through the id-code byte (0xC0) rather than the bank-type byte. Its
        /// banks are at 0, 48, 256, 512 and 680.
        /// </summary>
        private ConfigureReadWrite FakeConfigureWriteForTraic2Ch05Banks()
        {
            HandleRWContent sapRW = new HandleRWContent
            {
                Name = "sap",
                BankNo = 0x00,
                Address = 22,
                Type = "string",
                Value = "4529222000477"
            };

            List<BankConfigure> bankConfigures = new List<BankConfigure>();

            BankConfigure bank = new BankConfigure
            {
                Name = "Bank0",
                BankNo = 0x00,
                Address = 0,
                Length = 48,
            };

            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank1",
                BankNo = 0x01,
                Address = 48,
                Length = 208,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank2",
                BankNo = 0x02,
                Address = 256,
                Length = 256,
            };
            bankConfigures.Add(bank);

            bank = new BankConfigure
            {
                Name = "Bank3",
                BankNo = 0x03,
                Address = 512,
                Length = 168,
            };
            bankConfigures.Add(bank);

            // Unlike the other layouts, the last bank is 52 bytes long, so its backup starts at
            // 680+52=732.
            bank = new BankConfigure
            {
                Name = "Bank4",
                BankNo = 0x04,
                Address = 680,
                Length = 52,
                BackUpAddress = 732
            };
            bankConfigures.Add(bank);

            ConfigureReadWrite driver = new ConfigureReadWrite
            {
                Name = "test cw",
                Sap = sapRW,
                BankConfigureArray = bankConfigures
            };
            return driver;
        }

        // restore information update show info
        private bool NfcProcess(string message, int progressValue)
        {
            // Callback handed to RWBankInfo. A null message leaves the current text in place, and
            // -1 leaves the progress bar where it is.
            if(message != null)
            {
                this.processDlgVM.PopupMessage = message;
            }
            if(progressValue != -1)
            {
                this.processDlgVM.ProgressValue = progressValue;
            }
            // The return value is the live loop flag, so after Window_Closing clears it, each
            // later callback reports false to its caller.
            return this.loopThread;
        }

        /// <summary>
        /// Read pass. It probes the header, chooses a layout, then reads all banks. The loop only
        /// repeats on the two continue paths, when the header is blank or the full read fails. A
        /// failed probe, a success or an exception all end it.
        /// </summary>
        private void ProcessReadThread()
        {
            // The short pause lets the constructor finish before the thread updates the view
            // model.
            Thread.Sleep(20);
            this.processDlgVM.PopupMessage = "Please place driver's antenna on the TouchingSetting...";
            
            while (this.loopThread)
            {
                try
                {
                    string bank0Hex = string.Empty;
                    // The probe reads with arguments 0 and 48. A false result ends the thread
                    // without success, and the window stays open until the user closes it.
                    bool result = this.ReadBankInfo.ReadBackAddressInfo(NfcProcess, 0, 48, ref bank0Hex);
                    if (!result)
                    {
                        break;
                    }

                    
                    // The probe returns hex text, two characters per byte, so the first byte is
                    // the first two characters. For example, "35..." gives 0x35.
                    byte bankType = Convert.ToByte(bank0Hex.Substring(0, 2), 16);
                    // Offset 0x2B is byte 43, which is characters 86 and 87 of the hex text; so
                    // the probe must return at least 88 characters.
                    byte idCode = Convert.ToByte(bank0Hex.Substring(0x2B * 2, 2), 16 );
                    // 0xFF in the bank-type byte sends detection to the id-code byte. When both
                    // are 0xFF the loop probes again.
                    if(bankType != 0xFF)
                    {
                        this.readHandle = FakeConfigureWrite(bankType);
                    }
                    else if(idCode != 0xFF)
                    {
                        this.readHandle = FakeConfigureWriteForIdCode(idCode);
                    }
                    else
                    {
                        continue;
                    }
                    
                    // ReadBankInfo is replaced on every successful probe, so the public property
                    // ends up holding the reader for the last detected layout.
                    this.ReadBankInfo = new RWBankInfo(this.readHandle, null);
                    // A failed full read loops back to the probe, so the layout is detected again
                    // from the header on the next try.
                    result = this.ReadBankInfo.ReadLoop(NfcProcess, false);
                    if (!result)
                    {
                        continue; 
                    }

                    // Falls through to the break below, so one successful read ends the loop.
                    this.success = true;
                } 
                catch(Exception ex)
                {
                    // The exception text replaces the prompt, and the three-second pause keeps it
                    // visible before the thread exits without success.
                    NfcProcess(ex.Message, 100);
                    Thread.Sleep(3000);
                }
                break;
            } 

            // Only a success starts the timer. On failure or cancel the window stays open until
            // the user closes it.
            if(this.success)
            {
                NfcProcess("Reading successful", 100);
                this.timer.Start();
            }
            
            Console.WriteLine("exit");
        }
        
        /// <summary>
        /// Records a passed write in nfcBurn.db under the user's local application data folder,
        /// creating the folder if needed. It then returns how many SnHistory rows exist for this
        /// contentID. Any error reported through errString makes it return 0, which the caller
        /// shows as the device count.
        /// </summary>
        private int UpdateRecord(string sn, string resulte)
        {
            string appPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Touch Setting";
            if (!System.IO.Directory.Exists(appPath))
            {
                System.IO.Directory.CreateDirectory(appPath);
            }

            string dbPath = appPath + "\\nfcBurn.db";

            string errString = string.Empty;
            // A new database helper is built on every call, so no connection is kept between
            // writes.
            Ellatro.TouchSetting.Help.SqliteBurnDB sqliteBurnDB = new Ellatro.TouchSetting.Help.SqliteBurnDB(dbPath);
            sqliteBurnDB.InsertResult(sn, resulte, this.configFile, this.contentID, ref errString);
            if (!string.IsNullOrEmpty(errString))
            {
                return 0;
            }

            // The count comes from the database, not from this session, so it includes writes made
            // in earlier runs with the same contentID.
            int result = sqliteBurnDB.GetCountFromContentID(this.contentID, "SnHistory", ref errString);
            if (!string.IsNullOrEmpty(errString))
            {
                return 0;
            }

            return result;
        }

        /// <summary>
        /// Variant used when AlwaysWrite is 1. It inserts through InsertEveryResult and counts rows
        /// in SnRepetitionHistory instead of SnHistory. Errors give 0, as in UpdateRecord.
        /// </summary>
        private int InsertEveryRecord(string sn, string resulte)
        {
            string appPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"//Touch Setting";
            if (!System.IO.Directory.Exists(appPath))
            {
                System.IO.Directory.CreateDirectory(appPath);
            }

            string dbPath = appPath + "\\nfcBurn.db";

            string errString = string.Empty;
            Ellatro.TouchSetting.Help.SqliteBurnDB sqliteBurnDB = new Ellatro.TouchSetting.Help.SqliteBurnDB(dbPath);
            sqliteBurnDB.InsertEveryResult(sn, resulte, this.configFile, this.contentID, ref errString);
            if (!string.IsNullOrEmpty(errString))
            {
                return 0;
            }

            int result = sqliteBurnDB.GetCountFromContentID(this.contentID, "SnRepetitionHistory", ref errString);
            if (!string.IsNullOrEmpty(errString))
            {
                return 0;
            }

            return result;
        }

        // only write driver
        public static object _alwaysLock = new object();
        /// <summary>
        /// Write loop. Each pass reads the driver, checks the SAP and EEPROM version against the
        /// configuration, and writes when both match. In single mode the first successful write
        /// ends the loop. In continuous mode the loop goes on until the window closes or an
        /// exception occurs.
        /// </summary>
        private void ProcessWriteThread()
        {
            // This holds the driver serial number written in the previous pass. It starts empty so
            // the first driver is never skipped.
            string lastWrittenSerialNumber = string.Empty;

            Thread.Sleep(20);
            this.processDlgVM.PopupMessage = "Please place driver's antenna on the TouchingSetting...";

            // AlwaysWrite comes from the application's configuration file. A missing key or a
            // non-numeric value throws inside the try and leaves it at 0, which keeps the
            // repeat-serial check active.
            int AlwaysWrite = 0;
            try
            {
                Configuration cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                
                string AlwaysGetValue = cfg.AppSettings.Settings["AlwaysWrite"].Value;
                AlwaysWrite = Convert.ToInt32(AlwaysGetValue);
            }
            catch(Exception)
            {
                AlwaysWrite = 0;
            }

            while (this.loopThread)
            {
                try
                {
                    // The true argument differs from the read path's call; a failed read simply
                    // retries on the next pass.
                    bool result = this.WriteBankInfo.ReadLoop(NfcProcess, true);
                    if (!result)
                    {
                        continue;
                    }
                    // The SAP is read using the bank, address and length of the configured Sap
                    // entry, then compared with its expected Value. A mismatch is reported with
                    // progress 0 and the loop retries.
                    string sapNumber = this.WriteBankInfo.ReadStringValue(this.writeHandle.Sap.BankNo, this.writeHandle.Sap.Address, Convert.ToInt32(this.writeHandle.Sap.Length));
                    if (!string.Equals(sapNumber, this.writeHandle.Sap.Value))
                    {
                        NfcProcess("This Driver's SAP number is not match with confiure driver", 0);
                        continue;
                    }

                    // List.Find returns null when no entry has the configured name. The next line
                    // then throws, and the catch below ends the loop.
                    HandleRWContent eevrsion = this.writeHandle.WriteReadArray.Find(
                        p => p.Name == Ellatro.TouchSetting.Help.SettingConfig.GetCommonSettingValue("PLATFORM_DESIGN_VERSION", "Name"));
                    // The version is read in BCD form and compared as text with the configured
                    // value; a mismatch retries like the SAP check.
                    string fwEE = this.WriteBankInfo.ReadBCDValue(eevrsion.BankNo, eevrsion.Address);
                    if (!string.Equals(fwEE, eevrsion.Value))
                    {
                        NfcProcess("This Driver's EEPROM Version is not match with confiure driver", 0);
                        continue;
                    }

                    // start write
                    string writedNumber = string.Empty;
                    // In continuous mode the driver's current serial number is read before
                    // anything is written, so the same driver left on the antenna can be
                    // recognised on the next pass.
                    if (this.continueWrite)
                    {
                        HandleRWContent driverSN = this.WriteBankInfo.GetHandleRWContent("Driver Serial Number");
                        writedNumber = this.WriteBankInfo.ReadStringValue(driverSN.BankNo, driverSN.Address, Convert.ToInt32(driverSN.Length));
                        if (string.IsNullOrEmpty(lastWrittenSerialNumber))
                        {
                        }
                        else
                        {
                            // With AlwaysWrite set to 1 the serial check is skipped and the same
                            // driver is written again on every pass. Otherwise a serial equal to
                            // the last written one skips this pass.
                            if (AlwaysWrite == 1)
                            { 
                            }
                            else if (lastWrittenSerialNumber.Equals(writedNumber))
                            {
                                continue;
                            }
                        }
                    }

                    // The write content is refreshed before each write attempt, including every
                    // pass in continuous mode.
                    this.WriteBankInfo.UpdateWriteContent();

                    // Any result other than Fail counts as success. A Fail result loops back and
                    // tries again without changing the counters.
                    if (this.WriteBankInfo.WriteLoop(NfcProcess) != RWBankInfo.WriteResult.Fail)
                    {
                        // In continuous mode this increment is replaced straight away by the
                        // database count below; in single mode the counter is only incremented
                        // here.
                        this.WriteNumber++;
                        if(this.continueWrite)
                        {
                            // Stores the serial read before this write, which is the value the
                            // skip check compares on the next pass.
                            lastWrittenSerialNumber = writedNumber;
                            // The lock object is static, so database updates from any dialog
                            // instances in the same process run one at a time.
                            lock(_alwaysLock)
                            {
                                if (AlwaysWrite == 1)
                                {
                                    this.WriteNumber = this.InsertEveryRecord(writedNumber, "Pass");
                                }
                                else
                                {
                                    this.WriteNumber = this.UpdateRecord(writedNumber, "Pass");
                                }
                            }
                            // The shown count is the stored total for this contentID, or 0 if the
                            // database call failed.
                            NfcProcess("Programming successful " + this.WriteNumber.ToString() + " Device", 100);
                        }
                        else
                        {
                            NfcProcess("Programming successful ", 100);
                        }
                        this.success = true;

                        // In single mode one success is enough; continuous mode keeps waiting for
                        // the next driver.
                        if (!this.continueWrite)
                        {
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Unlike the read path, the error is shown with progress 0. After the pause
                    // the loop ends, and in continuous mode earlier successes still count.
                    NfcProcess(ex.Message, 0);
                    Thread.Sleep(3000);
                    break;
                }
            }

            // The loop has ended: after a success in single mode, after an exception, or because
            // the window is closing. WriteSettings waits for this flag once the dialog is closed.
            this.writeStopped = true;

            // Continuous mode reaches here only after an exception or a close request. If an
            // earlier pass succeeded, the final message is still shown and the timer is started.
            if (this.success)
            {
                NfcProcess("Programming successful", 100);
                this.timer.Start();
            }

            Console.WriteLine("exit");

        }

        /// <summary>
        /// Runs for both a user close and the timer close. It stops the worker, waits for it, and
        /// reports success as the dialog result.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The thread checks this flag at the top of each pass, and NfcProcess returns it, so
            // the worker sees the close request.
            this.loopThread = false;
            if(this.processThread.IsAlive)
            {
                // Join blocks the UI thread until the worker finishes its current step, so no NFC
                // operation is still running once the window is gone.
                this.processThread.Join();
            }

            // Setting DialogResult is only allowed for a window opened with ShowDialog; the caller
            // receives true only if a read or write succeeded.
            this.DialogResult = this.success;
        }
    }
}
