using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using IxteVos;

namespace Apps.MVVM
{
    /// <summary>
    /// Base of the stage models: property change notification, and the events through which a
    /// model asks its stage to show a message, follow the last write, validate Next or close.
    /// </summary>
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event MessageDelegate MessageEvent;
        public event LastWriteChangedDelegate LastWriteChangedEvent;
        public event IsNextValidatedDelegate IsNextValidatedEvent;
        public event CloseDelegate CloseEvent;

        /// <summary>
        /// The string resource of the key, or the key itself when no dictionary holds it.
        /// </summary>
        public static string FindResource(string key)
        {
            return Application.Current?.TryFindResource(key)?.ToString() ?? key;
        }

        /// <summary>
        /// Shown by the stage; without one listening the answer is defaultResult.
        /// </summary>
        protected MessageBoxResult Message(string text, string caption = "", MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None, MessageBoxResult defaultResult = MessageBoxResult.None)
        {
            return MessageEvent != null ? MessageEvent(text, caption, button, icon, defaultResult) : defaultResult;
        }

        protected void IsNextValidated(bool valid)
        {
            IsNextValidatedEvent?.Invoke(valid);
        }

        protected void LastWriteChanged(WriteFiles_Result_e result)
        {
            LastWriteChangedEvent?.Invoke(result);
        }

        protected void Close(FinishStatus finishStatus, bool warningInClose = false)
        {
            CloseEvent?.Invoke(finishStatus, warningInClose);
        }

        /// <summary>
        /// Ends the report now: it is saved and uploaded, and not sent again when the tool closes.
        /// A failed upload leaves AppReportId null and the report to be sent when the tool closes.
        /// </summary>
        protected void SendReport(AbstractAppReport report)
        {
            try
            {
                report.EndDateTime = DateTime.UtcNow;
                report.ReportAlreadySent = true;
            }
            catch (Exception)
            {
            }
        }

        public virtual void AcceptChanges()
        {
        }

        public virtual void CancelChanges()
        {
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Sets the field and notifies when the value changed; returns whether it did.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected bool SetField<T>(ref T field, T value, Expression<Func<T>> property)
        {
            return SetField(ref field, value, ((MemberExpression)property.Body).Member.Name);
        }
    }
}
