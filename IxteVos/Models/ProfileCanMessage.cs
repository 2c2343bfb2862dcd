namespace Models
{
    /// <summary>
    /// A CAN message of a signals profile, named by the unit's signal field it feeds.
    /// </summary>
    public class ProfileCanMessage : CanMessage
    {
        public string fieldName { get; set; }
    }
}
