namespace WpfApplication3.@global
{
    /// <summary>The PBX's address ("" until the first run saved it) and the code of the settings gate.</summary>
    public class SetupDitales
    {
        public string Ip { get; set; } = "";
        public string SecurtyCode { get; set; } = "";
    }
}
