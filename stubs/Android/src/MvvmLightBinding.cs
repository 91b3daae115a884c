// Stands in for MVVM Light's Android binding helpers (GalaSoft.MvvmLight.Platform for Android): Binding, SetBinding, SetCommand.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;

namespace GalaSoft.MvvmLight.Helpers
{
    public enum BindingMode { Default, OneTime, OneWay, TwoWay }

    public abstract class Binding
    {
        public BindingMode Mode { get; protected set; }
        public abstract void Detach();
    }

    /// <summary>Follows the last property of the source expression (e.g. VM.Subtitle) through its owner's PropertyChanged.</summary>
    public class Binding<TSource, TTarget> : Binding
    {
        readonly Func<TSource> read;
        readonly MemberExpression last;
        readonly TSource fallbackValue, targetNullValue;
        INotifyPropertyChanged owner;
        Action callback;

        public Binding(object source, Expression<Func<TSource>> sourcePropertyExpression, BindingMode mode, TSource fallbackValue, TSource targetNullValue)
        {
            read = sourcePropertyExpression.Compile();
            last = sourcePropertyExpression.Body as MemberExpression ?? throw new ArgumentException("The expression must end in a property.");
            Mode = mode; this.fallbackValue = fallbackValue; this.targetNullValue = targetNullValue;
        }

        public TSource Value
        {
            get
            {
                try { var v = read(); return v == null ? targetNullValue : v; }
                catch (NullReferenceException) { return fallbackValue; }
            }
        }

        /// <summary>Runs callback now and whenever the source property changes.</summary>
        public Binding<TSource, TTarget> WhenSourceChanges(Action callback)
        {
            Detach();
            this.callback = callback;
            // The owner of the last property is read once here, so if an object earlier in the
            // path (VM in VM.Subtitle) is replaced later, the callback keeps following the old
            // one. MVVM Light's Binding follows each step of the path and rebinds when one
            // changes.
            owner = (last.Expression == null ? null : Expression.Lambda<Func<object>>(Expression.Convert(last.Expression, typeof(object))).Compile()()) as INotifyPropertyChanged;
            if (owner != null) owner.PropertyChanged += OnPropertyChanged;
            callback();
            return this;
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == last.Member.Name) callback();
        }

        public override void Detach()
        {
            if (owner != null) owner.PropertyChanged -= OnPropertyChanged;
            owner = null;
        }
    }

    public static class ExtensionsAndroid
    {
        public static Binding<TSource, TSource> SetBinding<TSource>(this object source, Expression<Func<TSource>> sourcePropertyExpression,
            BindingMode mode = BindingMode.Default, TSource fallbackValue = default(TSource), TSource targetNullValue = default(TSource)) =>
            new Binding<TSource, TSource>(source, sourcePropertyExpression, mode, fallbackValue, targetNullValue);
    }

    public static class Extensions
    {
        /// <summary>Executes command when the element raises eventName; keeps the element's Enabled property on CanExecute.</summary>
        public static void SetCommand(this object element, string eventName, ICommand command)
        {
            var type = element.GetType();
            var evt = type.GetEvent(eventName) ?? throw new ArgumentException($"{type.Name} has no event {eventName}", nameof(eventName));
            EventHandler handler = (s, e) => { if (command.CanExecute(null)) command.Execute(null); };
            evt.AddEventHandler(element, Delegate.CreateDelegate(evt.EventHandlerType, handler.Target, handler.Method));
            var enabled = type.GetProperty("Enabled");
            if (enabled == null) return;
            void Update() => enabled.SetValue(element, command.CanExecute(null));
            command.CanExecuteChanged += (s, e) => Update();
            Update();
        }
    }
}
