namespace RG.Lanterix.NodeEditor
{
    /// <summary>
    /// Sizes, in editor pixels, that nodes give their rect when created.
    /// </summary>
    public static class Constants
    {
        public const float NODE_SIZE_40 = 40;
        public const float NODE_SIZE_200 = 200;
        public const float NODE_SIZE_250 = 250;
        public const float NODE_SIZE_300 = 300;
    }
}
