/*
 * View model for the Windows Update result window: the constructor sets a fixed title and, from
 * the success flag, a message and IsUpdateSuccessful. Its two commands close the window, and one
 * of them first queues a launch of the system Windows Update program in the background.
 */
using System;
using System.Threading;
using System.Windows.Input;
using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Os;
using Alvovio.Diag.Products.Events;
using Alvovio.Diag.Reporting;
using Alvovio.Diag.Ui;
using Alvovio.Diag.Ui.Net3;
using Alvovio.Help.UI;

namespace Alvovio.Diag.QuavoTiaTools
{
    [Localize]
    public class WindowsUpdateVM : WindowViewModel<WindowsUpdate>, IWindowVMResult
    {
        public WindowsUpdateVM(bool success)
        {
            InitializeUi();
            SetSuccess(success);
        }

        public FinalResultType FinalResult
        {
            get { return FinalResultType.OK; }
        }

        public LtString TitleText
        {
            get { return titleText; }
            internal set { titleText = value; }
        }

        public bool IsUpdateSuccessful
        {
            get;
            private set;
        }

        public LtString MessageText
        {
            get;
            private set;
        }

        public ICommand ButtonOkCommand
        {
            get
            {
                // Each read of the property builds a new command.
                return new RelayCommand((c) =>
                    {
                        CloseWindow();
                    });
            }
        }

        public ICommand ButtonViewSettingsCommand
        {
            get
            {
                return new RelayCommand((c) =>
                    {
                        // The launch runs on a thread-pool thread, and the window closes straight
                        // after queuing it, without waiting for the check or the launch.
                        ThreadPool.QueueUserWorkItem((state) =>
                            {
                                string filePath = AgentScripts.ExpandProgramPath("%System%\\wuapp.exe");
                                // The program is started only when its signature checks as valid;
                                // any other status publishes a Nok_KB event with no sender
                                // instead.
                                if (VerifySig.CheckFile(filePath) == SigStatusType.SIG_VALID)
                                {
                                    const Process.LaunchFlags launchFlags = Process.LaunchFlags.WaitForParentProcess;
                                    Process.LaunchChildProcess(filePath, "", launchFlags);
                                }
                                else
                                {
                                    var args = new WorkPerformedEventArgs(@"WU_Title_LT", @"WU_SettingsFailed_LT", AutofixResult.Type.Nok_KB);
                                    WorkPerformedEventPublisher.SendEvent(null, args);
                                }
                            });
                        CloseWindow();
                    });
            }
        }

        private LtString titleText;
        
        private void SetSuccess(bool success)
        {
            // The string keys are converted to LtString, and raising both change notifications
            // lets bound views refresh, since the setters are plain auto-properties.
            MessageText = (LtString)(success ? @"WU_Success_LT" : @"WU_Failure_LT");
            IsUpdateSuccessful = success;
            OnPropertyChanged("MessageText");
            OnPropertyChanged("IsUpdateSuccessful");
        }

        private void InitializeUi()
        {
            // The key string becomes an LtString through its conversion and is stored through the
            // internal setter.
            TitleText = @"WU_Title_LT";
        }
    }
}
