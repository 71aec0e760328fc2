    /// <summary>
    /// Config row with a title, message text and button link number.
    /// </summary>
    public class ConfigActiceShow : ConfigBase
    {
        public string Title;
        public string Messgae;
        public int BtnLink;    
    }
