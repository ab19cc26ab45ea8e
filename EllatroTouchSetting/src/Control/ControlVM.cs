/*
 * Gives view models WPF data-error reporting and change notification. The column indexer forwards
 * each validation query to the assignable DataCheckHandle callback and keeps its latest answer in
 * Error. OnPropertyChanged raises PropertyChanged for bindings.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Globalization;

namespace Ellatro.TouchSetting.Control
{
    public abstract class ControlVM : IDataErrorInfo, INotifyPropertyChanged
    {
        #region Handler
        public delegate ValidationResult ValidateHandler(CultureInfo cultureInfo);
        public ValidateHandler Validate;

        public delegate string DataCheck(string columnName);
        public DataCheck DataCheckHandle;
        #endregion

        #region Properties

        public string Error
        {
            get;
            set;
        }

        /// <summary>
        /// Static, so one message is shared by every instance of every subclass.
        /// </summary>
        public static string ErrorMessage
        {
            get;
            set;
        }

        public string this[string columnName]
        {
            get
            {
                // With no callback assigned, every column reports an empty string, which
                // IDataErrorInfo treats as no error, and Error keeps its previous value.
                if (DataCheckHandle != null)
                {

                    Error = DataCheckHandle(columnName);
                    return Error;
                }
                else return string.Empty;

            }
        }
        #endregion

        #region Method

        #endregion

        #region Event


        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            // A null name raises the event with null, which WPF reads as all properties changed.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Constructor

        #endregion

    }
}
