namespace MessCom
{
    /// <summary>
    /// Catalogue loading progress, 0 to 1.
    /// </summary>
    public struct OnProgress
    {
        public float arg_progressRate;
    }
}
