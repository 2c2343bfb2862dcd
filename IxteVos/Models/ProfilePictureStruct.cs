namespace Models
{
    /// <summary>
    /// A picture of a signals profile (e.g. where its wires are).
    /// </summary>
    public struct ProfilePictureStruct
    {
        public string pictureURL { get; set; }
    }
}
