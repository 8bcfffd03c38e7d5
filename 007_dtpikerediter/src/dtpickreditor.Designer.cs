namespace dtpikerediter
{
    partial class dtpickreditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Key presses since the last arrow key, click or focus.
        /// </summary>
        private int cnt;
    }
}
