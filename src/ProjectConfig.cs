/// <summary>
/// The project's own settings: the codename that starts each level's name.
/// </summary>
public class ProjectConfig
{
    public string codename = "pets";
}
