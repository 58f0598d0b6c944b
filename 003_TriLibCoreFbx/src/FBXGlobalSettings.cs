namespace TriLibCore.Fbx
{
    /// <summary>
    /// Represents a FBX Global Settings element.
    /// </summary>
    public class FBXGlobalSettings
    {
        /// <summary>
        /// The Unit Scale Factor.
        /// </summary>
        public float UnitScaleFactor;
        
        /// <summary>
        /// The FBX Document Up Vector.
        /// </summary>
        public FBXUpVector UpAxis;

        /// <summary>
        /// Sign paired with UpAxis, stored as a plain int with no range applied here.
        /// </summary>
        public int UpAxisSign;
        
        /// <summary>
        /// The FBX Document Front Vector.
        /// </summary>
        public FBXFrontVector FrontAxis;
        
        /// <summary>
        /// Sign paired with FrontAxis, stored as a plain int with no range applied here.
        /// </summary>
        public int FrontAxisSign;
        
        /// <summary>
        /// The FBX Document Coordinate Vector.
        /// </summary>
        public FBXCoordSystem CoordAxis;
        
        /// <summary>
        /// Sign paired with CoordAxis, stored as a plain int with no range applied here.
        /// </summary>
        public int CoordAxisSign;

        /// <summary>
        /// The FBX Document Time Mode.
        /// </summary>
        public FBXMode TimeMode;
        
        /// <summary>
        /// The FBX Custom Frame Rate.
        /// </summary>
        public float CustomFrameRate;

        /// <summary>
        /// The FBX Time Span Start.
        /// </summary>
        public long TimeSpanStart;
        
        /// <summary>
        /// The FBX Time Span Stop.
        /// </summary>
        public long TimeSpanStop;
    }
}
