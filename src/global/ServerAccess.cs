namespace @global
{
    /// <summary>One of the ports, users or passwords of the PBX's two services: AMI and SSH.</summary>
    public class ServerAccess
    {
        public string Ami { get; set; }
        public string Ssh { get; set; }
    }
}
