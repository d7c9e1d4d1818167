namespace MiniFramework
{
    /// <summary>
    /// Framework constants.
    /// </summary>
    public static class Def
    {
        /// <summary>
        /// Resources path of a level prefab in edit mode, formatted with the level id.
        /// </summary>
        public const string LevelResPath = "Room/stage{0}";

        public static class Msg
        {
            /// <summary>
            /// (string path): CameraCapture writes a picture there.
            /// </summary>
            public const string CAMERA_PICTURE = "CAMERA_PICTURE";
            /// <summary>
            /// (Vector3 euler): sent when the camera's saved settings change.
            /// </summary>
            public const string UPDATE_CAMERA_TRANSFORM = "UPDATE_CAMERA_TRANSFORM";
        }
    }
}
