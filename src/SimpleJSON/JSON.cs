namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>
        /// Static shortcut so callers can write JSON.Parse; the parsing itself is done by
        /// JSONNode.Parse.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
} // End of namespace SimpleJSON
