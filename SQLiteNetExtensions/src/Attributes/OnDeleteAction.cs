/*
 * Names four delete actions; an unset OnDeleteAction value is Cascade, because it is the first
 * member.
 */
namespace SQLiteNetExtensions.Attributes
{
    public enum OnDeleteAction
    {
        Cascade,
        Deny,
        Nullify,
        None
    }
}
