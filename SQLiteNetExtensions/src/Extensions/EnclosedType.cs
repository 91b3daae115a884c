/*
 * Records whether a value is held in an array, a list or neither; DataReadContext tests it through
 * IsList and IsArray.
 */
namespace SQLiteNetExtensions.Extensions
{
    public enum EnclosedType
    {
        None,
        Array,
        List
    }
}
