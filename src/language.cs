using UnityEngine;
using System.Collections;

public class language : MonoBehaviour {

	string[] array;
	string json_output;
	ArrayList str_array;
	
	void Start() {
		object language_pack = Resources.Load("language_pack");		
		
		if(language_pack != null) {		
			string json=language_pack.ToString();
			
			ArrayList entries = (ArrayList)MiniJSON.jsonDecode(json);

			// The first entry holds the string count; each string takes item_per_string entries,
			// starting at offset item_per_string.
			int num = int.Parse(entries[0].ToString());
			int item_per_string = 6;
			int string_offset = item_per_string;
			// Capacity hint: six entries per string plus a margin of 10.
			BroadcastMessage("init_language_strings",num*item_per_string + 10);
			for(int i=0;i<num;i++) {
				// Nine slots, but only the first item_per_string (6) are overwritten; the rest keep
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
				
				for(int j=0;j<item_per_string;j++) {
					strings[j] = entries[string_offset + i*item_per_string +j].ToString();
				}
				
				BroadcastMessage("add_language_string",strings);
			}
			
		} else {
			Debug.Log ("missing language_pack !!");
		}		
	}
}
