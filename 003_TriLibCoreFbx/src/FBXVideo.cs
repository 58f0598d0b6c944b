/*
 * Stores the properties read for an FBX video object, the image or clip a texture points at. Path,
 * RelPath, Filename and RelativeFilename are kept separately. Content holds the embedded bytes
 * that FBXTexture hands out as its data, and it stays null when none were read.
 */
using UnityEngine;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Video: the image file behind a texture, with its bytes when the file
    /// embeds them (Content).
    /// </summary>
    public class FBXVideo : FBXObject
    {
        public string Path;
        public string RelPath;
        public string Filename;
        public string RelativeFilename;
        public string Type;
        public Color Color;
        public long ClipIn;
        public long ClipOut;
        public long Offset;
        public FBXAccessMode AccessMode;
        public bool Mute;
        public bool ImageSequence;
        public bool FreeRunning;
        public bool Loop;
        public bool UseMipMap;
        public int ImageSequenceOffset;
        public int LastFrame;
        public int Width;
        public int Height;
        public int StartFrame;
        public int StopFrame;
        public float FrameRate;
        public float PlayOffset;
        public FBXInterlaceMode InterlaceMode;
        public byte[] Content;

        public FBXVideo(FBXDocument document, string name, long objectId, string objectClass) : base(document, name, objectId, objectClass)
        {
            // Marks the object as a video so that code dispatching on ObjectType can tell it
            // apart.
            ObjectType = FBXObjectType.Video;
        }
    }
}
