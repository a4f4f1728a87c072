/*
 * Format strings of the parameter rows: the format that marks a floating-point parameter, the
 * text shown in its format column, and the suffix of a table's number of points.
 */
namespace Sharc.Components
{
    public static class VarType
    {
        public const string IF_FLOAT = "float";
        public const string DEFAULT_FORMAT = "float";
        public const string TABLES_ARRAY_STRING = " point";
    }
}
