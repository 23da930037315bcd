using System;

namespace IXLAREN.Annotations;

[AttributeUsage(AttributeTargets.Property)]
public class MinutesToSeconds : Attribute, IIxlarenAnnotation
{
    public string ConvertValue<T>(T value)
    {
        // Fractional minutes are kept and the result is rounded to whole seconds; throws on overflow or
        // non-numeric input; 3 gives "180".
        return Convert.ToInt32(Convert.ToDecimal(value) * 60).ToString();
    }
}
