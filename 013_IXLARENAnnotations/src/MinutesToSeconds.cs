using System;

namespace IXLAREN.Annotations;

[AttributeUsage(AttributeTargets.Property)]
public class MinutesToSeconds : Attribute, IIxlarenAnnotation
{
    public string ConvertValue<T>(T value)
    {
        // Convert.ToInt32 rounds fractional minutes and throws on overflow or non-numeric input; 3
        // gives "180".
        return (Convert.ToInt32(value) * 60).ToString();
    }
}
