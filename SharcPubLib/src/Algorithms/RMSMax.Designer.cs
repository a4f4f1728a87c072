namespace SharcPubLib
{
    partial class RMSMax
    {
        /// <summary>The cell has no designer parts: its control is made for each algorithm in CreateAlgCtrl.</summary>
        private void InitializeComponent()
        {
        }
    }
}
