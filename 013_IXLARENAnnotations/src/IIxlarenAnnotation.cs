/*
 * Contract for annotations that convert a value of any type into a string.
 */
namespace IXLAREN.Annotations;

public interface IIxlarenAnnotation
{
    string ConvertValue<T>(T value);
}
