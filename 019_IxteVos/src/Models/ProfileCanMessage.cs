namespace Models
{
    /// <summary>
    /// A CAN message of a profile, with the vehicle field it carries (e.g. "reverseGear").
    /// </summary>
    public class ProfileCanMessage : CanMessage
    {
        public string fieldName { get; set; }
    }
}
