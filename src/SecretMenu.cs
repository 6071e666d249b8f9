/// <summary>
/// Holds the remote settings version that Var.GetRemoteSettings reads and writes.
/// </summary>
public class SecretMenu
{
	public static int settingsVersion = 0;
}
