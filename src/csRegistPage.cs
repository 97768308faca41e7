/*
 * Registration page handlers: OnRegist only writes a debug log, and the name input handlers have
 * empty bodies.
 */
using UnityEngine;

/// <summary>
/// csRegistPage.
/// </summary>
public class csRegistPage : csFullSCComponentBase {
  public void OnRegist() {
    Debug.Log("Regist");
  }

  public void OnFirstNameSubmit() {
    
  }

  public void OnFirstNameOnChange() {
    
  }

  public void OnLastNameSubmit() {

  }

  public void OnLastNameOnChange() {
    
  }
}
