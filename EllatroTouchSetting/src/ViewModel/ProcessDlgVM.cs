using System.ComponentModel;

namespace Ellatro.TouchSetting.ViewModel
{
    /// <summary>
    /// View model of NFCRWProcessDlg. Its worker thread sets both properties, and the dialog's
    /// progress bar and label are bound to them.
    /// </summary>
    public class ProcessDlgVM : INotifyPropertyChanged
    {
        #region Properties

        private string popupMessage;
        public string PopupMessage
        {
            get { return this.popupMessage; }
            set
            {
                this.popupMessage = value;
                this.OnPropertyChanged("PopupMessage");
            }
        }

        private int progressValue;
        public int ProgressValue
        {
            get { return this.progressValue; }
            set
            {
                this.progressValue = value;
                this.OnPropertyChanged("ProgressValue");
            }
        }
        #endregion

        #region Event

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
