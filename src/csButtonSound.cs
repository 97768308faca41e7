/*
 * Picks a button sound effect for the active project. The SEType chosen in the Inspector and the
 * project constant C.kPROJECT together select a folder and a clip name. Awake copies both into the
 * Path and Filename members inherited from csPlaySound. The two private getters are read only
 * there, once per instance, so changing _SEType after Awake leaves the stored values as they were.
 * Within a project every SEType shares one folder, and only the clip name varies by type; the name
 * table is the same in all five projects.
 */
using UnityEngine;

public class csButtonSound : csPlaySound{
	/// <summary>
	/// Members start at 1, so a serialized value of 0 (the enum's default) names no member. It
	/// falls through every switch below and leaves both path and filename empty.
	/// </summary>
	public enum SEType{

		Default = 1
        ,Cancel = 2
        ,Back = 3 
        ,Important = 4

	};
	
	public SEType _SEType = csButtonSound.SEType.Default;

	/// <summary>
	/// Returns the per-project sound folder, ending in a slash. If C.kPROJECT matches none of the
	/// five branches, or _SEType is not a named member, the empty initial value is returned.
	/// </summary>
	private string SEPath{
		get{
			string path = string.Empty;
			
			if(C.kPROJECT == C.PROJECT.THIEF){
				switch(_SEType){
					
				case csButtonSound.SEType.Default:
					path = "Project/Thief/Sound/";
					break;
					
				case csButtonSound.SEType.Cancel:
					path = "Project/Thief/Sound/";
					break;
					
				case csButtonSound.SEType.Back:
					path = "Project/Thief/Sound/";
					break;

				case csButtonSound.SEType.Important:
					path = "Project/Thief/Sound/";
					break;

			}
		}
		else if(C.kPROJECT == C.PROJECT.MONEY){
			switch(_SEType){
				
				case csButtonSound.SEType.Default:
					path = "Project/Money/Sound/";
					break;
				
				case csButtonSound.SEType.Cancel:
					path = "Project/Money/Sound/";
					break;
				
				case csButtonSound.SEType.Back:
					path = "Project/Money/Sound/";
					break;

				case csButtonSound.SEType.Important:
					path = "Project/Money/Sound/";
					break;

			}
		}
		else if(C.kPROJECT == C.PROJECT.DETECT){
			switch(_SEType){
				
			case csButtonSound.SEType.Default:
				path = "Project/Detect/Sound/";
				break;
				
			case csButtonSound.SEType.Cancel:
				path = "Project/Detect/Sound/";
				break;
				
			case csButtonSound.SEType.Back:
				path = "Project/Detect/Sound/";
				break;
				
			case csButtonSound.SEType.Important:
				path = "Project/Detect/Sound/";
				break;
				
			}
		}

		else if(C.kPROJECT == C.PROJECT.DETECT2){
			switch(_SEType){
				
			case csButtonSound.SEType.Default:
				path = "Project/Detect2/Sound/";
				break;
				
			case csButtonSound.SEType.Cancel:
				path = "Project/Detect2/Sound/";
				break;
				
			case csButtonSound.SEType.Back:
				path = "Project/Detect2/Sound/";
				break;
				
			case csButtonSound.SEType.Important:
				path = "Project/Detect2/Sound/";
				break;
				
			}
		}

		else if(C.kPROJECT == C.PROJECT.SUMATORI){
			switch(_SEType){
				
			case csButtonSound.SEType.Default:
				path = "Project/Sumatori/Sound/";
				break;
				
			case csButtonSound.SEType.Cancel:
				path = "Project/Sumatori/Sound/";
				break;
				
			case csButtonSound.SEType.Back:
				path = "Project/Sumatori/Sound/";
				break;
				
			case csButtonSound.SEType.Important:
				path = "Project/Sumatori/Sound/";
				break;
				
			}
		}
			return path;
		}

	}

	/// <summary>
	/// Maps the sound type to a clip name: Default gives button_ok_1, Important gives button_ok_2,
	/// and Cancel and Back share button_cancel. Example: with _SEType Back in any of the five
	/// projects the result is button_cancel. An unmatched project or type returns the empty string.
	/// </summary>
	private string SEFilename{
		get{
			string filename = string.Empty;
			
			if(C.kPROJECT == C.PROJECT.THIEF){
				switch(_SEType){
					
				case csButtonSound.SEType.Default:
					filename = "button_ok_1";
					break;
					
				case csButtonSound.SEType.Cancel:
					filename = "button_cancel";
					break;
					
				case csButtonSound.SEType.Back:
					filename = "button_cancel";
					break;
					
				case csButtonSound.SEType.Important:
					filename = "button_ok_2";
					break;
					
				}
			}
			else if(C.kPROJECT == C.PROJECT.MONEY){
				switch(_SEType){
					
				case csButtonSound.SEType.Default:
					filename = "button_ok_1";
					break;
					
				case csButtonSound.SEType.Cancel:
					filename = "button_cancel";
					break;
					
				case csButtonSound.SEType.Back:
					filename = "button_cancel";
					break;

				case csButtonSound.SEType.Important:
					filename = "button_ok_2";
					break;

				}
			}
			else if(C.kPROJECT == C.PROJECT.DETECT){
				switch(_SEType){
					
				case csButtonSound.SEType.Default:
					filename = "button_ok_1";
					break;
					
				case csButtonSound.SEType.Cancel:
					filename = "button_cancel";
					break;
					
				case csButtonSound.SEType.Back:
					filename = "button_cancel";
					break;
					
				case csButtonSound.SEType.Important:
					filename = "button_ok_2";
					break;
					
				}
			}
			else if(C.kPROJECT == C.PROJECT.DETECT2){
				switch(_SEType){
					
				case csButtonSound.SEType.Default:
					filename = "button_ok_1";
					break;
					
				case csButtonSound.SEType.Cancel:
					filename = "button_cancel";
					break;
					
				case csButtonSound.SEType.Back:
					filename = "button_cancel";
					break;
					
				case csButtonSound.SEType.Important:
					filename = "button_ok_2";
					break;
					
				}
			}
			else if(C.kPROJECT == C.PROJECT.SUMATORI){
				switch(_SEType){
					
				case csButtonSound.SEType.Default:
					filename = "button_ok_1";
					break;
					
				case csButtonSound.SEType.Cancel:
					filename = "button_cancel";
					break;
					
				case csButtonSound.SEType.Back:
					filename = "button_cancel";
					break;
					
				case csButtonSound.SEType.Important:
					filename = "button_ok_2";
					break;
					
				}
			}
			return filename;
		}
	}

	/// <summary>
	/// Awake runs before any Start method, so Path and Filename are already set when start-up code
	/// runs.
	/// </summary>
	void Awake(){
		Path = SEPath;
		Filename = SEFilename;
	}
}
