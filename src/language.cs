using UnityEngine;
using System.Collections;
using System.Security.Cryptography;

public class language : MonoBehaviour {

	string[] array;
	string json_output;
	ArrayList str_array;
	
	void Start() {
		object language_pack = Resources.Load("language_pack");		
		
		if(language_pack != null) {		
			string json=language_pack.ToString();
			
			ArrayList entries = (ArrayList)MiniJSON.jsonDecode(json);

			// The first entry holds the string count; each string takes num_indent entries,
			// starting at offset num_indent.
			int num = int.Parse(entries[0].ToString());
			int num_indent = 6;
			int count = num_indent;
			// Capacity hint: six entries per string plus a margin of 10.
			BroadcastMessage("init_language_strings",num*num_indent + 10);
			for(int i=0;i<num;i++) {
				// Nine slots, but only the first num_indent (6) are overwritten; the rest keep
				// their placeholder letters.
				string[] strings = {
					"a",
					"b",
					"c",
					"d",
					"e",
					"f",
					"g",
					"h",
					"i"
				};
				
				for(int j=0;j<num_indent;j++) {
					strings[j] = entries[count + i*num_indent +j].ToString();
				}
				
				BroadcastMessage("add_language_string",strings);
			}
			
		} else {
			Debug.Log ("missing language_pack !!");
		}		
	}
}
