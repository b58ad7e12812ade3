/*
 * Base class that implements property-change notification for the view models. Subscribers are
 * added and removed without locks, and derived classes raise the event by property name or by a
 * lambda such as () => Name. In DEBUG builds each raised name is checked against the object's real
 * properties. The handler field is excluded from serialization, so subscribers are not serialized
 * with the object.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Diagnostics;

namespace Agilent.Jalnezo.SQLServerInstallWrapper
{
    [Serializable]
    public abstract class ObservableBase : INotifyPropertyChanged
    {
        [NonSerialized]
        private PropertyChangedEventHandler propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = this.propertyChanged;
                PropertyChangedEventHandler previousHandler;

                // Compare-and-swap loop. It builds the combined delegate from the value read, and
                // stores it only if no other thread replaced the field in between; otherwise it
                // retries with the newer value. Removal works the same way with Delegate.Remove.
                do
                {
                    previousHandler = handler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(previousHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(
                                                                      ref this.propertyChanged, newHandler, previousHandler);
                }
                while (handler != previousHandler);
            }

            remove
            {
                PropertyChangedEventHandler handler = this.propertyChanged;
                PropertyChangedEventHandler previousHandler;

                do
                {
                    previousHandler = handler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(previousHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(
                                                                      ref this.propertyChanged, newHandler, previousHandler);
                }
                while (handler != previousHandler);
            }
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Reads the field into a local once, so a concurrent unsubscribe cannot null it
            // between the check and the call.
            PropertyChangedEventHandler handler = this.propertyChanged;

            if (handler != null) handler(this, e);
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            string propertyName = PropertySupport.ExtractPropertyName(propertyExpression);

            RaisePropertyChanged(propertyName);
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            VerifyPropertyName(propertyName);

            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are removed in builds without
        /// DEBUG. In DEBUG builds an unknown name, for example a misspelled property, triggers
        /// Debug.Fail.
        /// </summary>
        [DebuggerStepThrough]
        [Conditional("DEBUG")]
        public void VerifyPropertyName(string propertyName)
        {
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                Debug.Fail("Invalid property name: " + propertyName);
            }
        }
    }
}
