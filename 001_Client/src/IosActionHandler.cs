using UnityEngine;
/**
 * ios消息回调
 **/
public class IosActionHandler : MonoBehaviour {
  /// <summary>
  /// Start does nothing, so attaching this component has no effect at startup.
  /// </summary>
  void Start (){
	}
}
