/*
 * Enumerations shared by the polygon editing tools: clip goals, cursor and snap modes, gizmo axes
 * and types, tool stages, drag and split outcomes, and option sets. Most use default numbering
 * from 0 in declaration order. EElementType, EPolygonFlag and ESwitchOptions assign power-of-two
 * values, so their members occupy separate bits and can be OR-combined.
 */
namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Union, subtraction and intersection each come as a 0 and a 1 variant, valued 0 to 5,
    /// followed by ClipOutside at 6 and ClipInside at 7.
    /// </summary>
    public enum EClipObjective
        {
            Union0, Union1,
            Subtract0, Subtract1,
            Intersection0, Intersection1,
            ClipOutside, ClipInside
        }

        public enum ECursorUpdate
        {
            OnPlane,
            OnPolygon
        }

        public enum EDBResetFlags
        {
            /// <summary>
            /// Both is a separate value, 2, and not the OR of Vertex (0) and Plane (1), which would
            /// give Plane, so it must be compared directly.
            /// </summary>
            Vertex, Plane, Both
        }

        public enum EDirection
        {
            Right, Left,
            Up, Down,
            Other
        }

        public enum EDistanceToEdgeDesc
        {
            EdgeP0, Middle, EdgeP1
        }

        public enum EDragStatus
        {
            CouldStart,
            Started,
            Transforming,
            Finished
        }

        /// <summary>
        /// Element type
        /// </summary>
        public enum EElementType
        {
            /// <summary>
            /// Vertex 1, Edge 2 and Polygon 4 are distinct bits, so a combined value such as Edge |
            /// Polygon gives 6 without clashing with any member, while None stays 0.
            /// </summary>
            None,
            Vertex,
            Edge,
            Polygon = 4
        }

        /// <summary>
        /// Gizmo axis which can affect the flag. Supposing some gizmo has some composition.
        /// </summary>
        public enum EGizmoAxis
        {
            /// <summary>
            /// X to XYZ take 0 to 6, the rectangle handles take 7 to 14 and None is 15, so an unset
            /// default(EGizmoAxis) reads as X rather than None.
            /// </summary>
            X, Y, Z,
            XY, XZ, YZ,
            XYZ,

            RECT_VERTEX_UPLEFT, RECT_VERTEX_UPRIGHT, RECT_VERTEX_DOWNLEFT, RECT_VERTEX_DOWNRIGHT,
            RECT_EDGE_UP, RECT_EDGE_DOWN, RECT_EDGE_LEFT, RECT_EDGE_RIGHT,

            None
        }

        /// <summary>
        /// Gizmo type.
        /// </summary>
        public enum EGizmoType
        {
            Translation,
            Rotate,
            Scale
        }

        // Inset stage. Mostly for only internal.
        public enum EInsetStage
        {
            Ready,
            Select,
            Selected,
            Scale,
            Done,
            AssignProperties
        }

        public enum EIntersection
        {
            None,
            Adjacency,
            Intersection
        }

        public enum EOppositeDirection
        {
            Forward,
            Backward
        }

        public enum EPlanePolygonIntersection
        {
            Plus,
            Minus,
            BorderPlus,
            BorderMinus,
            Crossed
        }

        public enum EPolygonFlag
        {
            /// <summary>
            /// The flags are single bits; None is the value with no flag set.
            /// </summary>
            None = 0,
            /// <summary>
            /// Setting both flags gives 3, which matches no named member, so test these bits with a
            /// mask rather than with equality.
            /// </summary>
            UVUnwrapped = (1 << 0),
            Selected = (1 << 1)
        }

        // Push-Pull stage. Mostly for only internal.
        public enum EPushPullStage
        {
            ToolStarted,
            Select,
            ReadyForPushPull,
            PushPull,
            Done,
            AssignProperties
        }

        public enum EPushPullType
        {
            Push, Pull
        }

        // Scape stages
        public enum EShapeStage
        {
            PutFirstSpot,
            DrawBase,
            RaiseHeight,
            Done,
            AssignProperties
        }

        public enum ESnapOption
        {
            Snap_On_Polygons,
            Snap_On_Plane
        }

        public enum ESnapStatus
        {
            None,
            Edge,
            EdgeCenter,
            Vertex,
            PolygonCenter,
            EitherXOrY,
            StartingVertex,
            AuxiliaryLine,
            AuxiliaryPoint,
            Plane
        }

        public enum ESplitResult
        {
            Cross,
            Positive,
            Negative,
            Coincidence
        }

        public enum ESwitchOptions
        {
            None = 0,
            /// <summary>
            /// The two skips are separate bits, so passing both gives 3, and None (0) applies
            /// neither.
            /// </summary>
            Skip_Finish_Current_Tool = (1 << 0),
            Skip_Undo = (1 << 1)
        }

        public enum EToolGroup
        {
            /// <summary>
            /// Each group carries a ToolGroupAttribute: itemCountOfRow is 3 for the first four
            /// groups and 2 for the next seven.
            /// </summary>
            [ToolGroupAttribute(itemCountOfRow = 3)]
            Transform,
            [ToolGroupAttribute(itemCountOfRow = 3)]
            Selection,
            [ToolGroupAttribute(itemCountOfRow = 3)]
            Drawing,
            [ToolGroupAttribute(itemCountOfRow = 3)]
            PrmitiveShapes,
            [ToolGroupAttribute(itemCountOfRow = 2)]
            Add,
            [ToolGroupAttribute(itemCountOfRow = 2)]
            Remove,
            [ToolGroupAttribute(itemCountOfRow = 2)]
            Manipulation,
            [ToolGroupAttribute(itemCountOfRow = 2)]
            Tweak,
            [ToolGroupAttribute(itemCountOfRow = 2)]
            Surface,
            [ToolGroupAttribute(itemCountOfRow = 2)]
            Unwrap,
            [ToolGroupAttribute(itemCountOfRow = 2)]
            Misc,
            /// <summary>
            /// Settings sets visible to false instead of a row count.
            /// </summary>
            [ToolGroupAttribute(visible = false)]
            Settings,
            /// <summary>
            /// Max has no attribute and takes the value 12, one past the last group.
            /// </summary>
            Max
        }

        public enum ETrackingResult
        {
            EndAtFirstEdge,
            EndAtLastEdge,
            Fail
        }

        // Transform stage. Mostly for only internal.
        public enum ETransformStage
        {
            /// <summary>
            /// None is 0, so a default ETransformStage starts at None.
            /// </summary>
            None,
            Transform,
            Done,
            AssignProperties
        }
}
