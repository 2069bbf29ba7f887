namespace QuickLaunch.AIHint.View.Model
{
    /// <summary>
    /// Data for one hint chip: the phrase to say and how the chip is drawn.
    /// </summary>
    class AIHintItem
    {
        public string Data { get; set; } = string.Empty;
        public bool Disable { get; set; }
        public bool IsHighContrast { get; set; }

        public AIHintItem(string data)
        {
            Data = data;
        }
    }
}
