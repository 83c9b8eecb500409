namespace ComponentFramework.Modules
{
    public enum RunMode
    {
        /// <summary>
        /// An AutoLoad restriction of None loads the component in any run mode.
        /// </summary>
        None = 0,
        Debug,
        Release
    }
}
