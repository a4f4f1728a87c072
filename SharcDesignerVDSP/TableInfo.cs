/*
 * Holds the metadata for one table: its name, point count, increment flag and title text, which
 * the constructor sets, while both name-list strings start as empty strings rather than null.
 */
namespace SharcDesignerVDSP
{
    public class TableInfo
    {
        public string Name, NameList;
        public string NameListLong;
        public bool Incremented;
        public int Points;
        private string titletext;

        public string TitleText
        {
            get { return titletext; }
            set { titletext = value; }
        }

        public TableInfo(string name, int points, bool incremented, string title)
        {
            Name = name;
            Points = points;
            Incremented = incremented;
            TitleText = title;
            NameList = "";
            NameListLong = "";
        }
    }
}
