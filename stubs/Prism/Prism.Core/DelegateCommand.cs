// Stand-in for the Prism library: DelegateCommand and DelegateCommand<T>, with ObservesProperty
// (nested property paths) and ObservesCanExecute.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        private readonly SynchronizationContext synchronizationContext = SynchronizationContext.Current;
        private readonly List<PropertyObserver> observers = new List<PropertyObserver>();

        public event EventHandler CanExecuteChanged;

        /// <summary>Raised on the synchronization context the command was made on (the UI thread), at once when there is none.</summary>
        public void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler == null) return;
            if (synchronizationContext == null || synchronizationContext == SynchronizationContext.Current)
                handler(this, EventArgs.Empty);
            else
                synchronizationContext.Post(_ => handler(this, EventArgs.Empty), null);
        }

        protected void ObservesPropertyInternal<T>(Expression<Func<T>> propertyExpression)
        {
            // Observing the same expression twice adds a second observer here, so
            // CanExecuteChanged is raised twice. Prism instead throws an ArgumentException saying
            // the property is already being observed.
            observers.Add(new PropertyObserver(propertyExpression.Body, RaiseCanExecuteChanged));
        }

        protected abstract bool CanExecute(object parameter);
        protected abstract void Execute(object parameter);

        bool ICommand.CanExecute(object parameter) => CanExecute(parameter);
        void ICommand.Execute(object parameter) => Execute(parameter);
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action executeMethod;
        private Func<bool> canExecuteMethod;

        public DelegateCommand(Action executeMethod) : this(executeMethod, () => true) { }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            this.canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public void Execute() => executeMethod();
        public bool CanExecute() => canExecuteMethod();

        protected override void Execute(object parameter) => Execute();
        protected override bool CanExecute(object parameter) => CanExecute();

        public DelegateCommand ObservesProperty<T>(Expression<Func<T>> propertyExpression)
        {
            ObservesPropertyInternal(propertyExpression);
            return this;
        }

        /// <summary>The property becomes the command's CanExecute and is observed.</summary>
        public DelegateCommand ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            canExecuteMethod = canExecuteExpression.Compile();
            ObservesPropertyInternal(canExecuteExpression);
            return this;
        }
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> executeMethod;
        private Func<T, bool> canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod) : this(executeMethod, _ => true) { }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            this.canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public void Execute(T parameter) => executeMethod(parameter);
        public bool CanExecute(T parameter) => canExecuteMethod(parameter);

        /// <summary>
        /// A null parameter becomes default(T) here, even when T is a non-nullable value type.
        /// Prism's DelegateCommand&lt;T&gt; rejects such a T in its constructor with an
        /// InvalidCastException.
        /// </summary>
        protected override void Execute(object parameter) => Execute(parameter == null ? default : (T)parameter);
        protected override bool CanExecute(object parameter) => CanExecute(parameter == null ? default : (T)parameter);

        public DelegateCommand<T> ObservesProperty<TProperty>(Expression<Func<TProperty>> propertyExpression)
        {
            ObservesPropertyInternal(propertyExpression);
            return this;
        }

        public DelegateCommand<T> ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            var canExecute = canExecuteExpression.Compile();
            canExecuteMethod = _ => canExecute();
            ObservesPropertyInternal(canExecuteExpression);
            return this;
        }
    }

    /// <summary>
    /// Watches a member path such as () => A.B.C: PropertyChanged of every object along the path
    /// that notifies. When an intermediate object is replaced, the rest of the path is watched anew.
    /// </summary>
    internal sealed class PropertyObserver
    {
        private readonly Action onChanged;
        private readonly List<MemberInfo> members = new List<MemberInfo>();
        private readonly object root;
        private readonly List<(INotifyPropertyChanged owner, PropertyChangedEventHandler handler)> subscriptions =
            new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();

        public PropertyObserver(Expression expression, Action onChanged)
        {
            this.onChanged = onChanged;
            while (expression is UnaryExpression unary) expression = unary.Operand;
            while (expression is MemberExpression member)
            {
                members.Insert(0, member.Member);
                expression = member.Expression;
                while (expression is UnaryExpression inner) expression = inner.Operand;
            }
            if (expression is ConstantExpression constant) root = constant.Value;
            else if (expression != null)
                throw new NotSupportedException("Only member paths are observed: " + expression);
            Subscribe(0, root);
        }

        // Watches members[index..] starting on owner; earlier levels stay as they are.
        private void Subscribe(int index, object owner)
        {
            for (int i = index; i < members.Count && owner != null; i++)
            {
                var member = members[i];
                if (owner is INotifyPropertyChanged notifier)
                {
                    int level = i;
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == member.Name)
                        {
                            Unsubscribe(level + 1);
                            Subscribe(level + 1, GetValue(member, s));
                            onChanged();
                        }
                    };
                    notifier.PropertyChanged += handler;
                    subscriptions.Add((notifier, handler));
                }
                else
                {
                    // An owner that does not implement INotifyPropertyChanged is skipped silently
                    // here, so changes at that level go unseen. Prism's observer throws an
                    // InvalidOperationException for such an owner.
                    subscriptions.Add((null, null));
                }
                if (i == members.Count - 1) break;
                owner = GetValue(member, owner);
            }
        }

        private void Unsubscribe(int fromLevel)
        {
            for (int i = subscriptions.Count - 1; i >= fromLevel; i--)
            {
                var (owner, handler) = subscriptions[i];
                if (owner != null) owner.PropertyChanged -= handler;
                subscriptions.RemoveAt(i);
            }
        }

        private static object GetValue(MemberInfo member, object owner)
        {
            if (owner == null) return null;
            return member is PropertyInfo property ? property.GetValue(owner) : ((FieldInfo)member).GetValue(owner);
        }
    }
}
