namespace ReaperLizard
{
    /// <summary>
    /// Loads the mod's atlases into Futile's atlas manager.
    /// </summary>
    public static class CustomAtlases
    {
        /// <summary>
        /// The first call loads the atlas from "atlases/", where the game finds a mod's atlases; after
        /// that the atlas already loaded is handed back.
        /// </summary>
        public static FAtlas FetchAtlas(string name)
        {
            string path = "atlases/" + name;
            return Futile.atlasManager.GetAtlasWithName(path) ?? Futile.atlasManager.LoadAtlas(path);
        }
    }
}
