using System.IO;
using SharcPubLib;
using Xunit;

namespace SharcTests.SharcPubLib
{
    public class SymbolXmlTests
    {
        // readXml builds each XPath query from hidden strings around the IC name; under the
        // string stand-in each query is one element name, "S56566" + IC + the field's key. This
        // document answers the symbol-name query with one name and the address query with none.
        [Fact]
        public void ReadXml_refuses_symbol_lists_of_different_lengths()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<S56566IC1S56686>gain1</S56566IC1S56686>");
            var reader = new SS4SHXML(path);

            Assert.False(reader.readXml("IC1"));
            Assert.Equal(-1, reader.oICInfo.status);
            Assert.Null(reader.oICInfo.ldr);
            Assert.Empty(reader.oICInfo.symbols);
            File.Delete(path);
        }

        // A loader entry alone: the document names no folder and no argument for it.
        [Fact]
        public void ReadXml_takes_a_loader_without_path_or_argument_as_the_bare_file_with_argument_0()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<S56566IC1S56604>boot.ldr</S56566IC1S56604>");
            var reader = new SS4SHXML(path);

            Assert.True(reader.readXml("IC1"));
            Assert.Equal(0, reader.oICInfo.status);
            Assert.Equal("boot.ldr", reader.oICInfo.ldr.LDRFullPath);
            Assert.Equal(0, reader.oICInfo.ldr.LDRArgument);
            File.Delete(path);
        }
    }
}
