/*
 * Undo recording flags: single bits, plus three composite masks built from them by OR.
 */
namespace Zenrovik.EditPloy
{
    public enum UndoFlag
    {
        CurrentToolProperties = 1 << 0,
        CurrentTool = 1 << 1,
        SelectedElements = 1 << 2,
        UModeler = 1 << 3,
        Transform = 1 << 4,
        Settings = 1 << 5,
        GroupRecording = 1 << 6,
        UVSelection = 1 << 11,
        /// <summary>
        /// Equals 2158; Scene adds 1 to give 2159, and WholeScene adds 16 to give 2175.
        /// </summary>
        CompactScene = UVSelection | GroupRecording | Settings | UModeler | SelectedElements | CurrentTool,
        Scene = CompactScene | CurrentToolProperties,
        WholeScene = Scene | Transform
    }
}
