/*
 * Text fragments of the generated cell source that DLLBuilder joins with package names, parameter
 * names and values. Each package's initializer becomes, for example:
 *     FixInt32Package pack = new FixInt32Package(this, null, "gain", 8, 24);
 *     pack.DoubleValue =
 *         0.5;
 *     ((FixInt32Package)pack).Create();
 *     ((FixInt32Package)pack).Add("gain");
 *     ((FixInt32Package)pack).mode = 0;
 *     ((FixInt32Package)pack).ReleaseTonic(gain);
 *     return (pack is FixInt32Package);
 */
namespace SharcDesigner
{
    public static class CellTemplateProp
    {
        // Type names written into the generated source.
        public const string sPFAName = "FloatPackage";
        public const string sFixInt32PackageTypeName = "FixInt32Package";
        public const string sPFFAName = "FloatArrayPackage";
        public const string sFixInt32ArrayPackageTypeName = "FixInt32ArrayPackage";
        public const string sFloatGroupTypeName = "FloatGroup";
        public const string sFixInt32GroupTypeName = "FixInt32Group";

        // The initial-state method.
        public const string s_FSInitFunction = "SetInitialFS";
        public const string s_FSInitFunctionBodyNULL = "            return 0;";

        // Package creation: type, name, sizes, then the value.
        public const string sPFAInitializePackageDef = "    ";
        public const string sPFAInitializePackageMiddleFloat = " pack = new FloatPackage(this, null, \"";
        public const string sPFAInitializePackageMiddleInt = " pack = new FixInt32Package(this, null, \"";
        public const string sPFFAInitializePackageMiddle = " pack = new FloatArrayPackage(this, null, \"";
        public const string sPFAInitializePackageMiddle3 = " pack = new FixInt32ArrayPackage(this, null, \"";
        public const string sPFAInitializePackageMiddlePFaPosition = "\", ";
        public const string sPFAInitializePackageMiddlePfaPercent = ", ";
        public const string sPFACreateNewPackageEnd = "\");";
        public const string sPFFAFloatArrayInit5 = ");";
        public const string sPFACreateNewPackageDefinition = "    pack.DoubleValue =";
        public const string sPFAPostfixFixCode = "        ";
        public const string sColonNewLine = ";";

        // Statements on the package, written as ((Type)pack).Member(...).
        public const string s_FSContainer = "    ((";
        public const string sIContinue = "    ((";
        public const string sPFACreateNewPackageMiddle = ")pack).Create();";
        public const string s_FSAddMiddle = ")pack).Add(\"";
        public const string s_FSAddEnds = "\");";
        public const string s_FSAddPackageMiddleInfo = ")pack).mode = ";
        public const string sPFAAddPackageEnd = ")pack).Data = ";
        public const string sPFAAddtonicGrowthInfo = ")pack).AddTonic(";
        public const string sPFAAddtonicGrowthInfo2 = ", GrowthInfo);";
        public const string sPFFaAddtonicArray1 = ", ";
        public const string sPFAReleaseTonic = ")pack).ReleaseTonic(";
        public const string sPFAReleaseTonicArray = ")pack).ReleaseTonicArray(";
        public const string sPFAReleaseTonic2 = ", GrowthInfo);";
        public const string sPFAGetTonicNull = ");";
        public const string sPFAReleaseControlAlloc = "    ReleaseControlAlloc();";
        public const string sPFAControlAllocGet = "    GetControlAlloc();";
        public const string sPFAPackageEndReturn = "    return (pack is ";
    }
}
