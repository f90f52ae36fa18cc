// Stand-in for the analyzer framework: the data dictionary and its parameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;

namespace Keysight.SA.Data
{
    public interface IDataContainer
    {
        IDataDictionary DataDictionary { get; }
    }

    public interface ISaveRecallable
    {
        event EventHandler Presetted;
    }

    public interface IDataDictionary
    {
        object this[string key] { get; set; }
        void Add(string key, object value);
        T SafeGet<T>(string key);
    }

    /// <summary>
    /// Objects by key. A preset puts every parameter back to its default, then raises Presetted.
    /// </summary>
    public class DataDictionary : IDataDictionary, ISaveRecallable
    {
        private readonly Dictionary<string, object> m_items = new Dictionary<string, object>();

        public event EventHandler Presetted;

        public object this[string key]
        {
            get { object value; m_items.TryGetValue(key, out value); return value; }
            set { m_items[key] = value; }
        }

        public void Add(string key, object value)
        {
            m_items.Add(key, value);
        }

        public T SafeGet<T>(string key)
        {
            return this[key] is T value ? value : default(T);
        }

        public void Preset()
        {
            foreach (IParameter parameter in m_items.Values.OfType<IParameter>().ToList())
            {
                parameter.Preset();
            }
            Presetted?.Invoke(this, EventArgs.Empty);
        }
    }

    #region Parameters
    public interface IStepProvider
    {
    }

    public interface IEntryQuantizer
    {
        double Quantize(double value);
    }

    public interface IParameter
    {
        string Key { get; set; }
        object Value { get; set; }
        bool Enabled { get; set; }
        string DisabledErrorMessage { get; set; }
        string DisplayName { get; set; }
        int SaveRecallType { get; set; }
        bool AllowReentrantCalls { get; set; }
        string FormattedValue { get; }
        string ScpiValue { get; }
        event EventHandler ValueChanged;
        object Parse(string text);
        void UserSet(object value);
        void Preset();
    }

    public interface IParameter<T> : IParameter
    {
        new T Value { get; set; }
        T DefaultValue { get; set; }
        T PreviousValue { get; }
        T MaxValue { get; set; }
        T MinValue { get; set; }
        IStepProvider StepProvider { get; set; }
        IStepProvider RpgProvider { get; set; }
        IEntryQuantizer EntryQuantizer { get; set; }
        Accuracy Accuracy { get; set; }
        string FormatString { get; set; }
        string FormattedValueSuffix { get; set; }
    }

    public interface IIntParameter : IParameter<int> { }
    public interface IDoubleParameter : IParameter<double> { }
    public interface ITimeParameter : IParameter<double> { }
    public interface IFrequencyParameter : IParameter<double> { }
    public interface IAmplitudeParameter : IParameter<double> { }
    public interface IRelativeAmplitudeParameter : IParameter<double> { }
    public interface IBooleanParameter : IParameter<bool> { }
    public interface IOnOffParameter : IParameter<bool> { }
    public interface IAutoManParameter : IParameter<AutoMan> { }

    public interface IListParameter : IParameter<ListValue>
    {
        int MaxLength { get; set; }
        IParameter ElementType { get; set; }
    }

    public interface IEnumParameter : IParameter
    {
        object DefaultValue { get; set; }
        object PreviousValue { get; }
        EnumMembers Members { get; }
        bool WrapAround { get; set; }
        IFormatProvider FormatProvider { get; set; }
    }

    public interface IEnumParameter<T> : IEnumParameter, IParameter<T>
    {
        new T Value { get; set; }
        new T DefaultValue { get; set; }
        new T PreviousValue { get; }
    }

    /// <summary>
    /// The one base that does the parameters' work; the typed parameters are thin subclasses.
    /// </summary>
    public class Parameter<T> : IParameter<T>
    {
        private T m_value;
        private T m_previousValue;
        private object m_maxValue;
        private object m_minValue;
        private bool m_raising;

        public event EventHandler ValueChanged;

        public string Key { get; set; }
        public T DefaultValue { get; set; }
        public T PreviousValue { get { return m_previousValue; } }
        public T MaxValue { get { return m_maxValue is T max ? max : default(T); } set { m_maxValue = value; } }
        public T MinValue { get { return m_minValue is T min ? min : default(T); } set { m_minValue = value; } }
        public bool Enabled { get; set; } = true;
        public string DisabledErrorMessage { get; set; }
        public string DisplayName { get; set; }
        public int SaveRecallType { get; set; }
        public bool AllowReentrantCalls { get; set; }
        public IStepProvider StepProvider { get; set; }
        public IStepProvider RpgProvider { get; set; }
        public IEntryQuantizer EntryQuantizer { get; set; }
        public Accuracy Accuracy { get; set; }
        public string FormatString { get; set; } = "{0}";
        public string FormattedValueSuffix { get; set; }

        /// <summary>
        /// Snaps and clamps the value; a change is stored and raises ValueChanged, except that a value
        /// set from inside this parameter's own ValueChanged raises it again only when re-entry is allowed.
        /// </summary>
        public T Value
        {
            get { return m_value; }
            set
            {
                if (EntryQuantizer != null)
                {
                    value = (T)Convert.ChangeType(EntryQuantizer.Quantize(Convert.ToDouble(value)), typeof(T));
                }
                if (m_maxValue != null && Comparer<T>.Default.Compare(value, MaxValue) > 0)
                {
                    value = MaxValue;
                }
                if (m_minValue != null && Comparer<T>.Default.Compare(value, MinValue) < 0)
                {
                    value = MinValue;
                }
                if (EqualityComparer<T>.Default.Equals(m_value, value))
                {
                    return;
                }
                m_previousValue = m_value;
                m_value = value;
                if (m_raising && !AllowReentrantCalls)
                {
                    return;
                }
                bool raising = m_raising;
                m_raising = true;
                try
                {
                    ValueChanged?.Invoke(this, EventArgs.Empty);
                }
                finally
                {
                    m_raising = raising;
                }
            }
        }

        object IParameter.Value
        {
            get { return Value; }
            set { Value = value is T typed ? typed : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture); }
        }

        public string FormattedValue
        {
            get { return string.Format(CultureInfo.InvariantCulture, FormatString, Value) + FormattedValueSuffix; }
        }

        public virtual string ScpiValue
        {
            get { return Value is bool state ? (state ? "1" : "0") : Convert.ToString(Value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Reads a typed entry: enum members by name, numbers invariant, ON/OFF or 1/0, strings without quotes.
        /// </summary>
        public virtual object Parse(string text)
        {
            text = text.Trim();
            if (typeof(T) == typeof(string))
            {
                return text.Trim('"');
            }
            if (typeof(T) == typeof(bool))
            {
                if (text == "1" || text.Equals("ON", StringComparison.OrdinalIgnoreCase)) return true;
                if (text == "0" || text.Equals("OFF", StringComparison.OrdinalIgnoreCase)) return false;
                throw new FormatException(text);
            }
            if (typeof(T).IsEnum)
            {
                string name = Enum.GetNames(typeof(T)).FirstOrDefault(n => n.Equals(text, StringComparison.OrdinalIgnoreCase));
                if (name == null) throw new FormatException(text);
                return Enum.Parse(typeof(T), name);
            }
            return Convert.ChangeType(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A user's entry: refused with the disabled message while the parameter is disabled.
        /// </summary>
        public void UserSet(object value)
        {
            if (!Enabled)
            {
                InstrumentServiceProvider.GetService<IMessageService>().PostErrorMsg(ScpiStatusNumber.SettingsConflict, DisabledErrorMessage ?? Key);
                return;
            }
            ((IParameter)this).Value = value;
        }

        public void Preset()
        {
            Value = DefaultValue;
        }
    }

    public class IntParameter : Parameter<int>, IIntParameter { }
    public class DoubleParameter : Parameter<double>, IDoubleParameter { }
    public class TimeParameter : Parameter<double>, ITimeParameter { }
    public class FrequencyParameter : Parameter<double>, IFrequencyParameter { }
    public class AmplitudeParameter : Parameter<double>, IAmplitudeParameter { }
    public class RelativeAmplitudeParameter : Parameter<double>, IRelativeAmplitudeParameter { }
    public class BooleanParameter : Parameter<bool>, IBooleanParameter, IOnOffParameter { }
    public class StringParameter : Parameter<string> { }
    public class AutoManParameter : Parameter<AutoMan>, IAutoManParameter { }

    public class EnumMember
    {
        public bool Enabled { get; set; } = true;
    }

    public class EnumMembers
    {
        private readonly Dictionary<object, EnumMember> m_members = new Dictionary<object, EnumMember>();

        public EnumMember this[object value]
        {
            get
            {
                EnumMember member;
                if (!m_members.TryGetValue(value, out member))
                {
                    m_members[value] = member = new EnumMember();
                }
                return member;
            }
        }
    }

    public class EnumParameter<T> : Parameter<T>, IEnumParameter<T>
    {
        public EnumParameter(bool showMemberNames, string[] memberLabels)
        {
        }

        public EnumMembers Members { get; } = new EnumMembers();
        public bool WrapAround { get; set; }
        public IFormatProvider FormatProvider { get; set; }

        object IEnumParameter.DefaultValue
        {
            get { return DefaultValue; }
            set { DefaultValue = (T)value; }
        }

        object IEnumParameter.PreviousValue
        {
            get { return PreviousValue; }
        }
    }

    /// <summary>
    /// The value of a list parameter; two lists are equal when their elements are.
    /// </summary>
    public class ListValue : IEquatable<ListValue>
    {
        public ListValue(IEnumerable values)
        {
            Items = values.Cast<object>().ToArray();
        }

        public object[] Items { get; }

        public bool Equals(ListValue other)
        {
            return other != null && Items.SequenceEqual(other.Items);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ListValue);
        }

        public override int GetHashCode()
        {
            return Items.Length;
        }
    }

    public class ListParameter : Parameter<ListValue>, IListParameter
    {
        public int MaxLength { get; set; }
        public IParameter ElementType { get; set; }

        public override object Parse(string text)
        {
            object[] items = text.Split(',').Select(ElementType.Parse).ToArray();
            if (MaxLength > 0 && items.Length > MaxLength) throw new FormatException(text);
            return new ListValue(items);
        }

        public override string ScpiValue
        {
            get
            {
                object[] items = Value == null ? new object[0] : Value.Items;
                return string.Join(",", items.Select(i => i is string text ? "\"" + text + "\"" : Convert.ToString(i, CultureInfo.InvariantCulture)));
            }
        }
    }
    #endregion

    #region Steps and quantizers
    public class ExplicitSequence
    {
        public ExplicitSequence(double[] values)
        {
            Values = values;
        }

        public double[] Values { get; }
    }

    /// <summary>
    /// Steps through a fixed sequence and snaps an entry to its nearest value.
    /// </summary>
    public class ExplicitSequenceProvider : IStepProvider, IEntryQuantizer
    {
        private readonly ExplicitSequence m_sequence;

        public ExplicitSequenceProvider(ExplicitSequence sequence)
        {
            m_sequence = sequence;
        }

        public double Quantize(double value)
        {
            return m_sequence.Values.OrderBy(v => Math.Abs(v - value)).First();
        }
    }

    public class ConstantStepProvider : IStepProvider
    {
        public ConstantStepProvider(double step)
        {
        }
    }

    public class SixPPDStepProvider : IStepProvider { }

    public class Accuracy
    {
        public Accuracy(int digits)
        {
            Digits = digits;
        }

        public int Digits { get; }
    }

    public static class AccuracyFactory
    {
        public static Accuracy Fixed(int digits)
        {
            return new Accuracy(digits);
        }
    }

    public class ImmediateAction { }
    #endregion
}
