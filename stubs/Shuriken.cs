// Stand-in for the Shuriken MVVM library: only the members this project calls. The monitor scope
// polls the [Observable] properties of live ObservableObjects and raises PropertyChanged for each
// value that changed.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;

namespace Shuriken
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ObservableAttribute : Attribute
    {
    }

    public abstract class ObservableObject : INotifyPropertyChanged
    {
        internal static readonly List<WeakReference<ObservableObject>> Live = new List<WeakReference<ObservableObject>>();
        internal readonly Dictionary<PropertyInfo, object> LastValues = new Dictionary<PropertyInfo, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The flag is accepted for the callers' sake; the stand-in monitors every object alike.
        /// </summary>
        protected ObservableObject(bool isThreadSafe)
        {
            lock (Live)
            {
                Live.Add(new WeakReference<ObservableObject>(this));
            }
        }

        internal void RaisePropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}

namespace Shuriken.Monitoring
{
    public class WpfNotificationContext
    {
        private readonly Dispatcher dispatcher;

        public WpfNotificationContext(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        internal void Post(Action action)
        {
            dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
        }
    }

    public class ApplicationMonitorScope : IDisposable
    {
        private readonly WpfNotificationContext context;
        private readonly Timer timer;

        public ApplicationMonitorScope(WpfNotificationContext context)
        {
            this.context = context;
            timer = new Timer(_ => Poll(), null, 100, 100);
        }

        public void Dispose()
        {
            timer.Dispose();
        }

        private void Poll()
        {
            lock (ObservableObject.Live)
            {
                ObservableObject.Live.RemoveAll(reference => !reference.TryGetTarget(out _));
                foreach (var reference in ObservableObject.Live)
                {
                    if (reference.TryGetTarget(out var target))
                    {
                        NotifyChanges(target);
                    }
                }
            }
        }

        private void NotifyChanges(ObservableObject target)
        {
            var properties = target.GetType().GetProperties()
                .Where(property => property.IsDefined(typeof(ObservableAttribute), true));
            foreach (var property in properties)
            {
                var value = property.GetValue(target);
                var seen = target.LastValues.TryGetValue(property, out var last);
                target.LastValues[property] = value;
                if (seen && !Equals(last, value))
                {
                    context.Post(() => target.RaisePropertyChanged(property.Name));
                }
            }
        }
    }
}
