/*
 * Reads one chip's loader and symbol table from an XPath-navigable XML document into an SS4SHIC
 * record. readXml builds one query per field by wrapping the chip name between fixed fragments
 * from ProtectedStrings. It gathers each field's matches in document order with getValuesfromXML
 * and pairs the resulting lists by index. The loader becomes one SS4SHLDRInfo, the symbols are
 * appended to oICInfo.symbols, and failures are recorded in oICInfo.status. Both nav and oICInfo
 * must be set before readXml runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.XPath;
using System.Runtime.CompilerServices;

namespace SharcPubLib
{
    public class SS4SHXML
    {
        public string xmlName;
        public string xmlICName;
        public string xmlVersion;
        public SS4SHIC oICInfo;
        XPathDocument docNav;
        /// <summary>
        /// Both query helpers evaluate against this navigator, so every lookup depends on it.
        /// </summary>
        XPathNavigator nav;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SS4SHXML(string xmlFileName)
        {
            xmlName = xmlFileName;
            docNav = new XPathDocument(xmlFileName);
            nav = docNav.CreateNavigator();
            oICInfo = new SS4SHIC();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> getValuesfromXML(string expression)
        {
            List<string> resultValue = new List<string>();
            // The expression must yield a node set, since the cast fails for number, string or
            // boolean results.
            XPathNodeIterator xNI = (XPathNodeIterator)nav.Evaluate(expression);
            while (xNI.MoveNext())
            {
                // ToString gives each node's text value; the list keeps document order and is
                // empty when nothing matches.
                string tempstr = xNI.Current.ToString();
                resultValue.Add(tempstr);
            }
            return resultValue;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getValuefromXML(string expression)
        {
            // Only the first matching node's text is returned, and an empty string is returned
            // when there is no match.
            XPathNodeIterator xNI = (XPathNodeIterator)nav.Evaluate(expression);
            while (xNI.MoveNext())
            {
                return xNI.Current.ToString();
            }
            return string.Empty;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool readXml(string icName)
        {
            // retflag stays true only if both the loader check and the symbol check pass; if both
            // fail, status ends as -1 because the symbol check runs last.
            bool retflag = true;
            String matchStr;

            //loading info
            matchStr = ProtectedStrings.Get(56566) + icName + ProtectedStrings.Get(56604);
            List<string> ldrs = getValuesfromXML(matchStr);
            matchStr = ProtectedStrings.Get(56566) + icName + ProtectedStrings.Get(56632);
            List<string> paths = getValuesfromXML(matchStr);
            matchStr = ProtectedStrings.Get(56566) + icName + ProtectedStrings.Get(56660);
            List<string> arguments = getValuesfromXML(matchStr);
            // Only the first loader, path and argument are used, and any further matches are
            // ignored; a path or argument the document lacks stays null, which SS4SHLDRInfo
            // reads as the bare file name and argument 0.
            if (ldrs.Count != 0)
            {
                SS4SHLDRInfo oldr = new SS4SHLDRInfo(ldrs[0], paths.FirstOrDefault(), arguments.FirstOrDefault());
                this.oICInfo.ldr = oldr;
            }
            else
            {
                this.oICInfo.status = -2;
                retflag = false;
            }

            matchStr = ProtectedStrings.Get(56566) + icName + ProtectedStrings.Get(56686);
            List<string> names = getValuesfromXML(matchStr);
            matchStr = ProtectedStrings.Get(56566) + icName + ProtectedStrings.Get(56738);
            List<string> address = getValuesfromXML(matchStr);
            matchStr = ProtectedStrings.Get(56566) + icName + ProtectedStrings.Get(56772);
            List<string> modules = getValuesfromXML(matchStr);
            matchStr = ProtectedStrings.Get(56566) + icName + ProtectedStrings.Get(56810);
            List<string> types = getValuesfromXML(matchStr);
            // The four lists are paired by position, so they must be the same length; three names
            // with two addresses sets status -1 and adds no symbols.
            if (address.Count == names.Count && address.Count == types.Count && address.Count == modules.Count)
            {
                int j = 0;
                foreach (string symbol in names)
                {
                    SS4SHSymbolInfo osymbol = new SS4SHSymbolInfo(symbol, types[j], modules[j], address[j]);
                    // Symbols are appended to the existing list, so calling readXml twice on the
                    // same oICInfo accumulates entries.
                    this.oICInfo.symbols.Add(osymbol);
                    j++;
                }
            }
            else
            {
                this.oICInfo.status = -1;
                retflag = false;
            }
            return retflag;
        }
    }

    public class SS4SHIC
    {
        public string icName;                               //the name of IC
        public SS4SHLDRInfo ldr;                            //prg path
        public List<SS4SHSymbolInfo> symbols;
        /// <summary>
        /// Set to 0 by both constructors; readXml sets -2 when no loader is found and -1 when the
        /// symbol lists differ in length.
        /// </summary>
        public int status;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SS4SHIC(string _icName)
        {
            symbols = new List<SS4SHSymbolInfo>();
            this.icName = _icName;
            status = 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SS4SHIC()
        {
            symbols = new List<SS4SHSymbolInfo>();
            icName = string.Empty;
            status = 0;
        }
    }

    public class SS4SHLDRInfo
    {
        string name;
        string path;
        string arg;

        public string LDRFileName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.name; }
        }

        public string LDRFullPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    // A relative folder is resolved against the process's current directory, so
                    // folder "ldr" with name "boot.ldr" gives an absolute path ending in
                    // ldr\boot.ldr. Any exception, such as from a null part or invalid characters,
                    // falls back to the bare file name.
                    return System.IO.Path.GetFullPath(System.IO.Path.Combine(this.path, this.name));
                }
                catch
                {
                    return this.name;
                }
            }
        }
        public int LDRArgument
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    // A missing or non-numeric argument, such as "abc", yields 0 instead of
                    // throwing.
                    return int.Parse(this.arg);
                }
                catch
                {
                    return 0;
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SS4SHLDRInfo(string _name, string _path, string _arg)
        {
            this.name = _name;
            this.path = _path;
            this.arg = _arg;
        }
    }

    public class SS4SHSymbolInfo
    {
        public string name;
        public string type;
        public string module;
        public String address;
        /// <summary>
        /// The constructor leaves id unset, so it stays null.
        /// </summary>
        public string id;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SS4SHSymbolInfo(string _name, string _type, string _module, string _address)
        {
            name = _name;
            type = _type;
            address = _address;
            module = _module;
        }
    }
}
