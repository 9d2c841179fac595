// Stand-in for the Android Bluetooth radio and its Unity plugin, which do not run here: a device the
// radio found, by its name and address (here a loopback "127.0.0.1:<port>" of another game process).
public class BTAndroidDevice
{
	public string m_name;
	public string m_address;
}
