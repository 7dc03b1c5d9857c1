/*
 * Shared constants naming the generated dynamic library, its common model type, and the formats
 * used for generated field and property names.
 */
namespace FMB.Core;

public static class Vars
{
    public const string AssemblyFullName = "Jalterex.Dynamic, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null";
    /// <summary>
    /// Output file name for the generated library with three inserted parts, e.g.
    /// "Jalterex.Dynamic.a.b.c.dll".
    /// </summary>
    public const string DynamicLibraryOutputFormat = "Jalterex.Dynamic.{0}.{1}.{2}.dll";
    public const string DynamicLibraryName = "Jalterex.Dynamic";
    public const string DynamicLibraryFileName = DynamicLibraryName + ".dll";
    public const string CommonModelName = "CommonModel";
    public const string CommonModelFullName = DynamicLibraryName + "." + CommonModelName;
    public const string FieldName = "property";
    public const string PropertyName = "Property";
    /// <summary>
    /// With arguments "A" and "B", PropertyFormat gives "A_B" and FieldFormat gives "_A_B", so
    /// field names differ from property names.
    /// </summary>
    public const string PropertyFormat = "{0}_{1}";
    public const string FieldFormat = "_{0}_{1}";
}
