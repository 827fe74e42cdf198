/*
 * Lets a machine's settings object be saved to and loaded from an XML file whose name comes from
 * the MachineSettings component on the same GameObject. Save serializes machineSettingsData with
 * XmlSerializer, and Load replaces the field with the deserialized object. A missing component or
 * empty tag logs a message and skips the file work.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

namespace MelriRia {
	public class MachineSettingsEditor : MonoBehaviour
	{
			public MachineSettingsData machineSettingsData;

			// Use this for initialization
			void Start () {
			
			}
	
			// Update is called once per frame
			void Update () {
			
			}
	
			private string readMachineTag ()
			{
				// GetComponent gives null when no MachineSettings is attached, and the tag then
				// stays empty.
				MachineSettings ms = this.GetComponent<MachineSettings> ();
				string machineTag = string.Empty;
				if (ms != null) {
						machineTag = ms.MACHINE_TAG;
				}
				return machineTag;
			}
		
			public void Save ()
			{
				string machineTag = readMachineTag ();
				if (string.IsNullOrEmpty(machineTag)) {
						Debug.Log ("Please provide a tag for this machine");
						return;
				}
				// The tag is prefixed to a fixed name, for example a tag T gives
				// TMachinesSettings.xml. The path is relative, so it resolves against the
				// process's current directory.
				string path = string.Format ("{0}MachinesSettings.xml", machineTag);
				Debug.Log (string.Format ("Saving file with the path -> {0}", path));
				var serializer = new XmlSerializer (typeof(MachineSettingsData));
				var stream = new StreamWriter (path);
				serializer.Serialize (stream, machineSettingsData);
				stream.Close ();

			}

			public void Load ()
			{
				string machineTag = readMachineTag ();
				if (string.IsNullOrEmpty(machineTag)) {
						Debug.Log ("Please provide a tag for this machine");
						return;
				}
				string path = string.Format ("{0}MachinesSettings.xml", machineTag);
				Debug.Log (string.Format ("Loading file with the path -> {0}", path));
				var serializer = new XmlSerializer (typeof(MachineSettingsData));
				var stream = new StreamReader (path);
		// Replaces the whole settings object, so any references to the old one no longer reflect
		// the loaded data.
		machineSettingsData = serializer.Deserialize (stream) as MachineSettingsData;
				stream.Close ();
			}
	}
}
