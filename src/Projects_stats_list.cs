/// <summary>
/// Row shape filled by the projects query; every field is a string except projectTime, which counts
/// seconds, and Synced is compared as text.
/// </summary>
public class Projects_stats_list
{
    public string date { get; set; }
    public string client { get; set; }
    public string licenceKeyName { get; set; }
    public string projectName { get; set; }
    public string projectExtension { get; set; }
    public int projectTime { get; set; }
    public string clientSatisfaction { get; set; }
    public string projectConcepteur { get; set; }
    public string Synced { get; set; }
}
