namespace Models
{
    /// <summary>
    /// A picture of a profile's wiring, by its URL.
    /// </summary>
    public struct ProfilePictureStruct
    {
        public string pictureURL { get; set; }
    }
}
