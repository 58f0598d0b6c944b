namespace MessageDef
{
    /// <summary>
    /// Region cutting mode turned on or off.
    /// </summary>
    public struct OnCutting
    {
        public bool arg_ison;
    }
}
