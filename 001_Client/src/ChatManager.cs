/*
 * Declares a class whose Start and Update methods are empty.
 */
using Client;

public class ChatManager {
        
	void Start () {
		
	}
	
	void Update () {
	
	}
}
