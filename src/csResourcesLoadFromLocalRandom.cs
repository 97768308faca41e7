/*
 * On Start, picks one of _fileNames at random and loads it into _texture. The load goes through
 * ResourcesLoadFromLocal.Load or an added loader component, depending on C.IsLoadResource.
 */
using UnityEngine;

public class csResourcesLoadFromLocalRandom : MonoBehaviour {
	[SerializeField]
	private UITexture _texture;

	[SerializeField]
	private string _folder;
	
	[SerializeField]
	private string[] _fileNames;
	
	void Start () {
		if(_fileNames == null){
			return;
		}

		if(_fileNames.Length == 0){
			return;
		}

		if(_texture == null){
			return;
		}

		// The integer upper bound is exclusive, so three names give indexes 0 to 2.
		int rand = Random.Range(0, _fileNames.Length);

		string fileName = _fileNames[rand];

		if(C.IsLoadResource){
			_texture.mainTexture = ResourcesLoadFromLocal.Load(_folder + fileName);
		}else{
            ResourcesLoadFromLocal loader = gameObject.AddComponent<ResourcesLoadFromLocal>();
			loader.LoadFromAssetbundleSingleImage(ResourcesLoadFromLocal.pathForDocumentsFile(_folder), fileName, _texture);
		}
	}
}
