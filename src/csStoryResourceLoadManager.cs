/*
 * Loads the sprite resources a scene list needs (atlases, textures and SsAnimation data) into a
 * csStoryDataManager, and reports progress and completion through events. Init supplies the data
 * manager. startLoad or startLoadFromStory then store the list, key and flags in fields and start
 * the load coroutine. That coroutine may first release cached resources via copyKeyList and
 * aheadReleaseResources. It then walks the list one entry at a time, waiting each frame until
 * every per-image flag set by the ResourcesLoadFromLocal callbacks is true. A second path,
 * loadStart with loadOnceResource, runs several entries as separate coroutines, removes each
 * finished entry from the list and calls loadStart again until the list is empty. Both paths end
 * by firing either the one-shot temporary-data event or the finished event with the stored key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary> 
/// 로드를 분리해본다. 
/// </summary> 
public class csStoryResourceLoadManager : MonoBehaviour 
{
	/// <summary>
	/// Cache that every load writes into and every presence check reads; it is set only by Init, so
	/// Init must run before any start call.
	/// </summary>
	private csStoryDataManager _dataManager;
	/// <summary>
	/// Entries to load; both start methods replace the reference, and loadOnceResource removes
	/// entries from this same list object as they finish, so the list passed in shrinks.
	/// </summary>
	private List<SceneData.SpriteData> _listSpriteData = null;
	/// <summary>
	/// Entries currently in flight on the loadStart path; loadStart compares new entries against it
	/// to avoid starting two loads that share a file.
	/// </summary>
	private List<SceneData.SpriteData> _listLoadingFiles = null;
	/// <summary>
	/// Key handed back unchanged to whichever finished event fires.
	/// </summary>
	private string _key;
	/// <summary>
	/// Given to LoadResObj in place of this GameObject when not null.
	/// </summary>
	private GameObject _objAtlasTarget;
	/// <summary>
	/// When true, load first copies the data manager's key list and runs the release step before
	/// loading anything.
	/// </summary>
	private bool _isDifferenceLoad = false; // 차별 로드인지 설정한다.
	/// <summary>
	/// When true, neither DrawLoading nor StopLoading is called; only startLoadFromStory sets it.
	/// </summary>
	private bool _isDontShowLoading = false; // 로딩을 표시하지 않는 여부
	
	/// <summary>
	/// Called with a percent from load, and with the remaining entry count from loadStart.
	/// </summary>
	private event ProgressPercent evtProgress;
	private event FinishedLoadDatas evtFinished;
	/// <summary>
	/// Takes precedence over evtFinished when set, and is cleared after firing once.
	/// </summary>
	private event FinishedLoadDatas evtFinishedTemporaryData;

	/// <summary> 진행퍼센트 전달 함수다. </summary> 
	public delegate void ProgressPercent( int percent );
	/// <summary> 로드완료 함수다. </summary> 
	public delegate void FinishedLoadDatas( string key );

	/// <summary> 진행퍼센트 전달 함수를 설정한다. </summary> 
	public event ProgressPercent evProgress
	{
		add
		{
			// Forwarded to the private event, which load and loadStart invoke directly.
			this.evtProgress += value;
		}
		remove
		{
			this.evtProgress -= value;
		}
	}
	/// <summary> 로드완료 함수다. </summary> 
	public event FinishedLoadDatas evFinished
	{
		add
		{
			this.evtFinished += value;
		}
		remove
		{
			this.evtFinished -= value;
		}
	}
	/// <summary> 로드완료 임시테이블 함수다. </summary> 
	public event FinishedLoadDatas evFinishedTemporaryData
	{
		add
		{
			this.evtFinishedTemporaryData += value;
		}
		remove
		{
			this.evtFinishedTemporaryData -= value;
		}
	}

	/// <summary> 동시에 로드할 수 있는 최대 갯수 </summary> 
	private int multiMaxCnt = 3;

	/// <summary> 참조할 객체 </summary>
	public GameObject AtlasTarget
	{
		get
		{
			return this._objAtlasTarget;
		}
		set
		{
			this._objAtlasTarget = value;
		}
	}
	/// <summary> 초기화 하는 함수 </summary>
	public void Init( csStoryDataManager dmgr )
	{
		// Every load and release step reads this manager, so this must be called before any start
		// method.
		this._dataManager = dmgr;
	}
	void OnDestory() 
	{
	}
	/// <summary> 로드를 시작한다. </summary> 
	public void startLoad( SceneData.SpriteData data, bool isDifferenceLoad, string key )
	{
		// Wraps the single entry in a one-item list so the list overload handles it; this new list
		// is what _listSpriteData will reference.
		List<SceneData.SpriteData> list = new List<SceneData.SpriteData>();
		list.Add( data );

		// Shares the list overload's loading display and optional release step.
		startLoad( list, isDifferenceLoad, key );
	}

	/// <summary> 스토리에서 로드를 시작한다. </summary> 
	public void startLoadFromStory( List<SceneData.SpriteData> listSpriteData, string key )
	{
		// Story loads skip the release step and the loading display; these fields are read by the
		// running coroutine, so a later start call replaces them for it as well.
		this._key = key;
		this._isDifferenceLoad = false;
		this._listSpriteData = listSpriteData;
		this._isDontShowLoading = true;

		StartCoroutine( load() );
	}
	/// <summary> 로드를 시작한다. </summary> 
	public void startLoad( List<SceneData.SpriteData> listSpriteData, bool isDifferenceLoad, string key )
	{
		// The flag is cleared just before the check below, so here the loading display depends
		// only on the project not being MONEY.
		this._isDontShowLoading = false;
		this._key = key;
		this._isDifferenceLoad = isDifferenceLoad;

		if ( this._isDontShowLoading == false && C.kPROJECT != C.PROJECT.MONEY )
		{
			// 로딩 보여준다.
			C.GM().DrawLoading();
		}

		this._listSpriteData = listSpriteData;
		
		StartCoroutine( load() );
	}

	/// <summary>
	/// Reports whether two entries share any non-empty file name by comparing every name of one
	/// against every name of the other; for example my.filename "a" and other.frontImgFilename "a"
	/// give true. A null entry gives false.
	/// </summary>
	private bool checkContainData(SceneData.SpriteData my, SceneData.SpriteData other)
	{
		if (my == null || other == null) return false;

		string[] myFiles, otherFiles;

		// Only the DETECT2 and SUMATORI projects include the center image in the comparison.
		if(C.kPROJECT == C.PROJECT.DETECT2 || C.kPROJECT == C.PROJECT.SUMATORI)
		{
			myFiles = new string[4] {
				!string.IsNullOrEmpty(my.filename) ? my.filename : string.Empty,
				!string.IsNullOrEmpty(my.frontImgFilename) ? my.frontImgFilename : string.Empty, 
				!string.IsNullOrEmpty(my.rearImgFilename) ? my.rearImgFilename : string.Empty,
				!string.IsNullOrEmpty(my.centerImgFilename) ? my.centerImgFilename : string.Empty, 
			};
			otherFiles = new string[4] {
				!string.IsNullOrEmpty(other.filename) ? other.filename : string.Empty,
				!string.IsNullOrEmpty(other.frontImgFilename) ? other.frontImgFilename : string.Empty, 
				!string.IsNullOrEmpty(other.rearImgFilename) ? other.rearImgFilename : string.Empty,
				!string.IsNullOrEmpty(other.centerImgFilename) ? other.centerImgFilename : string.Empty, 
			};
		}
		else
		{
			myFiles = new string[3] {
				!string.IsNullOrEmpty(my.filename) ? my.filename : string.Empty,
				!string.IsNullOrEmpty(my.frontImgFilename) ? my.frontImgFilename : string.Empty, 
				!string.IsNullOrEmpty(my.rearImgFilename) ? my.rearImgFilename : string.Empty,
			};
			otherFiles = new string[3] {
				!string.IsNullOrEmpty(other.filename) ? other.filename : string.Empty,
				!string.IsNullOrEmpty(other.frontImgFilename) ? other.frontImgFilename : string.Empty, 
				!string.IsNullOrEmpty(other.rearImgFilename) ? other.rearImgFilename : string.Empty,
			};
		}
		foreach (string myFile in myFiles)
		{
			foreach (string otherFile in otherFiles)
			{
				// Empty names never match, so two entries whose names are all blank are not
				// treated as overlapping.
				if (!string.IsNullOrEmpty(myFile) && !string.IsNullOrEmpty(otherFile) && myFile.Equals(otherFile))
				{
					return true;
				}
			}			
		}
		
		return false;
	}

	/// <summary> ZMG Texture를 로드한다. </summary> 
	private bool loadZMGTexture( string folder, string filename, TextureFormat textureFormat )
	{
		// Returns true without loading when the texture is already cached or the name is empty;
		// false means the .zmg file gave no texture and the caller falls back to an asset-bundle
		// load.
		if ( this._dataManager.isHaveTexData( filename ) || string.IsNullOrEmpty( filename ) )
		{
			return true;
		}

		// 파일을 로드한다.
		string pathZmg = ResourcesLoadFromLocal.pathForDocumentsFile( folder + filename + ".zmg" );
		
		// The entry's textureFormat is passed through to the .zmg reader.
		Texture texture = ResourcesLoadFromLocal.loadTextureFromZmgFile( pathZmg, textureFormat );
		if ( texture != null )
		{
			// Stored under the bare file name, the same key the presence checks use.
			this._dataManager.setTexDatas( filename, texture );
			return true;
		}				
		
		return false;
	}
	
	/// <summary> Atlas를 로드한다. 로드 여부 반환 </summary> 
	private bool loadAtlas( string folder, string filename )
	{
		// An atlas already cached under its file name is not loaded again.
		if ( this._dataManager.isHaveAtlasData( filename ) )
		{
			return true;
		}

		// LoadResObj is given _objAtlasTarget when it is set, otherwise this GameObject.
		GameObject target = ( this._objAtlasTarget == null ) ? gameObject : this._objAtlasTarget;
		// Resource path is "Atlases/" plus folder plus file name.
		string path = "Atlases/" + folder + filename;

		GameObject obj = csAssistFunc.LoadResObj( target, path );
		if ( obj != null )
		{
			// The UIAtlas component of the loaded object is what gets cached, keyed by file name.
			UIAtlas atlas = obj.GetComponent<UIAtlas>();
			this._dataManager.setAtlasDatas( filename, atlas );
			return true;
		}

		return false;
	}


	/// <summary> 미리 리소스를 정리한다. _dataManager에 데이타가 없어도 무조건 한번 불릴꺼다. </summary>
	private IEnumerator aheadReleaseResources( List<SceneData.SpriteData> listSpriteData, bool isGC )
	{
		// Collects, per resource kind, the keys of entries in the new list that are already
		// cached; repeats across entries collapse because these are sets.
		HashSet<string> _listAtlasKey = new HashSet<string>();
		HashSet<string> _listAniKey = new HashSet<string>();
		HashSet<string> _listTexKey = new HashSet<string>();

		for ( int max = listSpriteData.Count, index = 0; index < max; index++ )
		{
			SceneData.SpriteData spriteData = listSpriteData[ index ];
			// Null entries contribute nothing.
			if ( spriteData == null ) continue;

			if ( spriteData.fileType == SceneData.SpriteData.FileType.ATLAS )
			{
				bool isHaveFile = this._dataManager.isHaveAtlasData( spriteData.filename );
				if ( isHaveFile )
				{
					_listAtlasKey.Add( spriteData.filename );
				}
			}
			else if ( spriteData.fileType == SceneData.SpriteData.FileType.ZMG )
			{
				// ZMG entries contribute their base texture plus any cached rear, front and center
				// textures.
				bool isHaveFile = this._dataManager.isHaveTexData( spriteData.filename );
				if ( isHaveFile )
				{
					_listTexKey.Add( spriteData.filename );
				}

				// 2013.12.26 - zmg이미지가 하나만 있는 경우
				if (this._dataManager.isHaveTexData(spriteData.rearImgFilename))
				{
					_listTexKey.Add(spriteData.rearImgFilename);
				}
				if (this._dataManager.isHaveTexData(spriteData.frontImgFilename))
				{
					_listTexKey.Add(spriteData.frontImgFilename);
				}
				if (this._dataManager.isHaveTexData(spriteData.centerImgFilename))
				{
					_listTexKey.Add(spriteData.centerImgFilename);
				}
			}
			else
			{
				// Every other type contributes cached rear, front and center textures, and ANI or
				// ANIMSG entries also add their animation keys.
				if ( this._dataManager.isHaveTexData( spriteData.rearImgFilename ) )
				{
					_listTexKey.Add( spriteData.rearImgFilename );
				}
				if ( this._dataManager.isHaveTexData( spriteData.frontImgFilename ) )
				{
					_listTexKey.Add( spriteData.frontImgFilename );
				}

				// 2013.08.12
				if (this._dataManager.isHaveTexData(spriteData.centerImgFilename))
				{
					_listTexKey.Add(spriteData.centerImgFilename);
				}

				if ( spriteData.fileType == SceneData.SpriteData.FileType.ANI )
				{
					// ANI entries use Fullname as their only animation key.
					if ( this._dataManager.isHaveAniData( spriteData.Fullname ) )
					{
						_listAniKey.Add( spriteData.Fullname );
					}
				}
				else if ( spriteData.fileType == SceneData.SpriteData.FileType.ANIMSG )
				{
					// Mouth and main animation keys are checked separately, since either may be
					// empty.
					if (!string.IsNullOrEmpty(spriteData.FullnameMouse) && this._dataManager.isHaveAniData(spriteData.FullnameMouse))
					{
						_listAniKey.Add( spriteData.FullnameMouse );
					}

					// 2013.11.18 - 만약 mouse 만 있을 경우 default가 없으니까 tagetImg는 널값인데 이부분을 체크 안하기 때문에 널값이 들어가 오류가 발생하게 됨
					if (!string.IsNullOrEmpty(spriteData.Fullname) && this._dataManager.isHaveAniData(spriteData.Fullname))
					{
						_listAniKey.Add(spriteData.Fullname);
					}
				}
			}
		}

		// The sets are copied to arrays and handed to UnloadAllWithoutArray together with the GC
		// flag; this call happens once, even when nothing in the list was cached.
		string[] atlasKeys = new string[ _listAtlasKey.Count ]; _listAtlasKey.CopyTo( atlasKeys );
		string[] texKeys = new string[ _listTexKey.Count ]; _listTexKey.CopyTo( texKeys );
		string[] aniKeys = new string[ _listAniKey.Count ]; _listAniKey.CopyTo( aniKeys );
		this._dataManager.UnloadAllWithoutArray( atlasKeys, texKeys, aniKeys, isGC );

		// Yields one frame, so a caller waiting on this coroutine resumes on the next frame.
		yield return null;
	}

	/// <summary>
	/// Runs the release step on its own, without loading anything.
	/// </summary>
	public void differenceResRelease(List<SceneData.SpriteData> list, bool isGCCollection)
	{
		StartCoroutine(differenceResReleaseProc(list, isGCCollection));
	}

	private IEnumerator differenceResReleaseProc(List<SceneData.SpriteData> list, bool isGCCollection)
	{
		// copyKeyList runs before the key sets are built, in the same order load uses.
		this._dataManager.copyKeyList();

		yield return StartCoroutine( aheadReleaseResources( list, isGCCollection ) );
	}

	/// <summary> 로드시작 </summary>
	private IEnumerator load()
	{
		// isDifferenceLoad 가 true 이면 AheadTexRelease는 항상 있다.
		if ( this._isDifferenceLoad )
		{
			// copyKeyList precedes the release here as well, matching differenceResReleaseProc.
			this._dataManager.copyKeyList();

			// 필요없는 Ani, Atlases는 미리 정리한다.
			yield return StartCoroutine( aheadReleaseResources( this._listSpriteData, true ) );
		}

		// max is taken once, before the loop starts.
		int max = this._listSpriteData.Count;
		int index = 0;		
		SceneData.SpriteData spriteData;
		bool isComplete;
		bool isCompleteRear;
		bool isCompleteCenter;
		bool isCompleteFront;
		bool isSingle;

		for ( ; index < max; index++ )
		{
			spriteData = this._listSpriteData[ index ];
			// Null entries are skipped without waiting or reporting progress.
			if ( spriteData == null ) continue;

			
			// Five flags are reset for each entry, one per part. The callbacks below capture them,
			// and the wait loop further down polls them, so an entry counts as done only when each
			// part is cached, skipped or has had its callback run.
			isComplete = false;
			isCompleteRear = false;
			isCompleteCenter = false;
			isCompleteFront = false;
			// 사이에 아틀라스때문에 추가..
			isSingle = false;

			// Atlas인경우
			if ( spriteData.fileType == SceneData.SpriteData.FileType.ATLAS )
			{
				bool isLoadCheck =  loadAtlas( spriteData.Directory, spriteData.filename );
				// Atlas loads finish synchronously, so every flag is set at once.
				isComplete = isCompleteRear = isCompleteFront = isCompleteCenter = isSingle = true;
			}
			// ZMG 인경우
			else if ( spriteData.fileType == SceneData.SpriteData.FileType.ZMG )
			{
				// 기본 이미지를 로드한다. 만약 메모리에 있으면 넘어간다.
				bool isLoadCheck = loadZMGTexture( spriteData.Directory, spriteData.filename, spriteData.textureFormat );
				// False here means the .zmg file gave no texture, so the base image is requested
				// through ResourcesLoadFromLocal, which calls back with the loaded object and its
				// asset bundle.
				if ( !isLoadCheck )
				{
					if ( !string.IsNullOrEmpty( spriteData.filename ) )
					{
						// A new loader component is added to this GameObject for each request.
						ResourcesLoadFromLocal loadzmg = gameObject.AddComponent<ResourcesLoadFromLocal>();
						
						loadzmg.LoadFile( spriteData.Directory, spriteData.filename, typeof(Texture2D), delegate(object obj, AssetBundle bundle)
						                 {
							// The texture is stored only when both the object and the bundle
							// arrive.
							if ( obj != null && bundle != null )
							{
								Texture2D newTexture2D = obj as Texture2D;
								if ( newTexture2D != null )
								{
									this._dataManager.setTexDatas( spriteData.filename, newTexture2D );
								}
							}
							else
							{
								// Failures are logged and added to listFailLoadList only while the
								// debug flag is on; otherwise they pass silently.
								if ( C.IsShowStoryDataManagerDebugLog )
								{
									MyDebug.Log( "NOT FOUND FILE = " + spriteData.filename + ", org = " + spriteData.Org );
									
									this._dataManager.listFailLoadList.Add( "img : " + spriteData.filename );
								}
							}
							
							if ( bundle != null )
							{
								// Unload(false) releases the bundle but leaves objects already
								// loaded from it, such as the stored texture, in memory.
								bundle.Unload( false );
								bundle = null;
							}

							// The flag is set last, so the wait loop cannot advance before the
							// texture is stored.
							isSingle = true;
						});
					}
					else
					{
						isSingle = true;
					}
				}
				else
				{
					isSingle = true;
				}


				// 앞에 이미지를 로드한다.
				isLoadCheck = loadZMGTexture( spriteData.Directory, spriteData.frontImgFilename, spriteData.textureFormat );
				// The front image follows the same pattern: the .zmg file first, then a bundle
				// load as fallback.
				if ( !isLoadCheck )
				{
					if ( !string.IsNullOrEmpty( spriteData.frontImgFilename ) && this._dataManager.isHaveTexData( spriteData.frontImgFilename ) == false )
					{
						ResourcesLoadFromLocal loadRear = gameObject.AddComponent<ResourcesLoadFromLocal>();
						
						loadRear.LoadFile( spriteData.Directory, spriteData.frontImgFilename, typeof(Texture2D), delegate(object obj, AssetBundle bundle)
						                  {
							if ( obj != null && bundle != null )
							{
								Texture2D newTexture2D = obj as Texture2D;
								if ( newTexture2D != null )
								{
									this._dataManager.setTexDatas( spriteData.frontImgFilename, newTexture2D );
								}
							}
							else
							{
								if ( C.IsShowStoryDataManagerDebugLog )
								{
									MyDebug.Log( "NOT FOUND FILE = " + spriteData.frontImgFilename + ", org = " + spriteData.Org );
									
									this._dataManager.listFailLoadList.Add( "ani : " + spriteData.frontImgFilename );
								}
							}
							
							if ( bundle != null )
							{
								bundle.Unload( false );
								bundle = null;
							}

							isCompleteFront = true;
						});
					}
					else
					{
						isCompleteFront = true;
					}
				}
				else
				{
					isCompleteFront = true;
				}

				// 중앙 이미지를 로드한다.
				isLoadCheck = loadZMGTexture( spriteData.Directory, spriteData.centerImgFilename, spriteData.textureFormat );
				// The center image is handled the same way as the front image.
				if ( !isLoadCheck )
				{
					if ( !string.IsNullOrEmpty( spriteData.centerImgFilename ) && this._dataManager.isHaveTexData( spriteData.centerImgFilename ) == false )
					{
						ResourcesLoadFromLocal loadRear = gameObject.AddComponent<ResourcesLoadFromLocal>();
						
						loadRear.LoadFile( spriteData.Directory, spriteData.centerImgFilename, typeof(Texture2D), delegate(object obj, AssetBundle bundle)
						                  {
							if ( obj != null && bundle != null )
							{
								Texture2D newTexture2D = obj as Texture2D;
								if ( newTexture2D != null )
								{
									this._dataManager.setTexDatas( spriteData.centerImgFilename, newTexture2D );
								}
							}
							else
							{
								if ( C.IsShowStoryDataManagerDebugLog )
								{
									MyDebug.Log( "NOT FOUND FILE = " + spriteData.centerImgFilename + ", org = " + spriteData.Org );
									
									this._dataManager.listFailLoadList.Add( "ani : " + spriteData.centerImgFilename );
								}
							}
							
							if ( bundle != null )
							{
								bundle.Unload( false );
								bundle = null;
							}


							isCompleteCenter = true;
						});
					}
					else
					{
						isCompleteCenter = true;
					}
				}
				else
				{
					isCompleteCenter = true;
				}

				// ZMG entries have no rear image and their base image is tracked by isSingle, so
				// these two flags are simply marked done.
				isCompleteRear = isComplete = true;  // ZMG는 Rear가 없습니다 
			}
			else 
			{
				// Animation entries have no single base image, so this flag starts as done.
				isSingle = true;

				// An entry with no file name, or with neither animation name, goes to the continue
				// below: no load, no wait and no progress report.
				if ( !string.IsNullOrEmpty( spriteData.filename ) &&
				    ( !string.IsNullOrEmpty( spriteData.aniname ) || !string.IsNullOrEmpty( spriteData.aninameMouth )) )
				{
					// 후면 이미지를 로드한다.
					if ( !string.IsNullOrEmpty( spriteData.rearImgFilename ) && this._dataManager.isHaveTexData( spriteData.rearImgFilename ) == false )
					{
						// Rear, front and center textures are each requested only when named and
						// not yet cached; otherwise their flags are set at once.
						ResourcesLoadFromLocal loadRear = gameObject.AddComponent<ResourcesLoadFromLocal>();
						
						loadRear.LoadFile( spriteData.Directory, spriteData.rearImgFilename, typeof( Texture2D ), delegate(object obj, AssetBundle bundle) 
						                  {
							if ( obj != null && bundle != null )
							{
								Texture2D newTexture2D = obj as Texture2D;
								if ( newTexture2D != null )
								{
									this._dataManager.setTexDatas( spriteData.rearImgFilename, newTexture2D );
								}
							}
							else
							{
								if ( C.IsShowStoryDataManagerDebugLog )
								{
									MyDebug.Log( "NOT FOUND FILE = " + spriteData.rearImgFilename + ", org = " + spriteData.Org );
									
									this._dataManager.listFailLoadList.Add( "ani : " + spriteData.rearImgFilename );
								}
							}
							
							if ( bundle != null )
							{
								bundle.Unload( false );
								bundle = null;
							}
							
							isCompleteRear = true;
						});
					}
					else
					{
						isCompleteRear = true;
					}
					
					// 앞 이미지를 로드한다.
					if ( !string.IsNullOrEmpty( spriteData.frontImgFilename ) && this._dataManager.isHaveTexData( spriteData.frontImgFilename ) == false )
					{	
						// 로드 시작..
						ResourcesLoadFromLocal loadFront = gameObject.AddComponent<ResourcesLoadFromLocal>();
						
						loadFront.LoadFile( spriteData.Directory, spriteData.frontImgFilename, typeof( Texture2D ), delegate(object obj, AssetBundle bundle) 
						                   {
							if ( obj != null && bundle != null )
							{
								Texture2D newTexture2D = obj as Texture2D;
								if ( newTexture2D != null )
								{
									this._dataManager.setTexDatas( spriteData.frontImgFilename, newTexture2D );
								}
							}
							else
							{
								if ( C.IsShowStoryDataManagerDebugLog )
								{
									MyDebug.Log( "NOT FOUND FILE = " + spriteData.frontImgFilename + ", org = " + spriteData.Org );
									
									this._dataManager.listFailLoadList.Add( "ani : " + spriteData.frontImgFilename );
								}
							}
							
							if ( bundle != null )
							{
								bundle.Unload( false );
								bundle = null;
							}
							
							isCompleteFront = true;
						});
					}
					else
					{
						isCompleteFront = true;
					}


					// 중앙 이미지를 로드한다.
					if ( !string.IsNullOrEmpty( spriteData.centerImgFilename ) && this._dataManager.isHaveTexData( spriteData.centerImgFilename ) == false )
					{	
						// 로드 시작..
						ResourcesLoadFromLocal loadFront = gameObject.AddComponent<ResourcesLoadFromLocal>();
						
						loadFront.LoadFile( spriteData.Directory, spriteData.centerImgFilename, typeof( Texture2D ), delegate(object obj, AssetBundle bundle) 
						                   {
							if ( obj != null && bundle != null )
							{
								Texture2D newTexture2D = obj as Texture2D;
								if ( newTexture2D != null )
								{
									this._dataManager.setTexDatas( spriteData.centerImgFilename, newTexture2D );
								}
							}
							else
							{
								if ( C.IsShowStoryDataManagerDebugLog )
								{
									MyDebug.Log( "NOT FOUND FILE = " + spriteData.centerImgFilename + ", org = " + spriteData.Org );
									
									this._dataManager.listFailLoadList.Add( "ani : " + spriteData.centerImgFilename );
								}
							}
							
							if ( bundle != null )
							{
								bundle.Unload( false );
								bundle = null;
							}
							
							isCompleteCenter = true;
						});
					}
					else
					{
						isCompleteCenter = true;
					}
					
					// 2013.11.15 - 자동타이핑이 true이고... mouse만 있는 경우가 있다. 그런경우에는 지금 그림 체크하는게 그림이 타입이 두개다..
					bool isHaveAnimationData = false;

					// Decides whether the animation is already cached. ANI needs Fullname. ANIMSG
					// needs each non-empty one of FullnameMouse and Fullname, and counts as cached
					// when both are empty. Other types keep false and always request the
					// animation.
					if (spriteData.fileType == SceneData.SpriteData.FileType.ANI)
					{
						if (!string.IsNullOrEmpty(spriteData.Fullname) && this._dataManager.isHaveAniData(spriteData.Fullname))
						{
							isHaveAnimationData = true;
						}
					}
					else if (spriteData.fileType == SceneData.SpriteData.FileType.ANIMSG)
					{
						if (!string.IsNullOrEmpty(spriteData.FullnameMouse) && !string.IsNullOrEmpty(spriteData.Fullname)) // 둘다
						{
							if (this._dataManager.isHaveAniData(spriteData.FullnameMouse) && this._dataManager.isHaveAniData(spriteData.Fullname))
							{
								isHaveAnimationData = true;
							}
						}
						else if (!string.IsNullOrEmpty(spriteData.FullnameMouse) && string.IsNullOrEmpty(spriteData.Fullname)) // mouse만
						{
							if (this._dataManager.isHaveAniData(spriteData.FullnameMouse))
							{
								isHaveAnimationData = true;
							}
						}
						else if (string.IsNullOrEmpty(spriteData.FullnameMouse) && !string.IsNullOrEmpty(spriteData.Fullname)) // 나머지 케릭터
						{
							if (this._dataManager.isHaveAniData(spriteData.Fullname))
							{
								isHaveAnimationData = true;
							}
						}
						else
						{
							isHaveAnimationData = true;
						}
					}

					// 애니를 로드한다.
					if (isHaveAnimationData == false)
					{
						// The bundle named by filename is requested as an SsAnimation.
						ResourcesLoadFromLocal load = gameObject.AddComponent<ResourcesLoadFromLocal>();
						
						load.LoadFile( spriteData.Directory, spriteData.filename, typeof(SsAnimation), delegate(object obj, AssetBundle bundle)
						              {
							// When no object comes back but the bundle does, the main and mouth
							// animations are looked up by aniname and aninameMouth. They are
							// stored under Fullname and FullnameMouse respectively.
							if ( obj == null && bundle != null )
							{
								// 2013.11.18
								if (!string.IsNullOrEmpty(spriteData.aniname))
								{
									obj = bundle.LoadAsset<SsAnimation>(spriteData.aniname);
									if (obj != null)
									{
										SsAnimation anim_da = (SsAnimation)obj;
										this._dataManager.setAnimDatas(spriteData.Fullname, anim_da);
									}
									else
									{
										if (C.IsShowStoryDataManagerDebugLog)
										{
											MyDebug.Log("NOT FOUND FILE = " + spriteData.filename + ", org = " + spriteData.Org);
												
											this._dataManager.listFailLoadList.Add("ani : " + spriteData.Org);
										}
									}
								}
								
								// 2013.11.18
								if (!string.IsNullOrEmpty(spriteData.aninameMouth))
								{
									obj = bundle.LoadAsset<SsAnimation>(spriteData.aninameMouth);
									if (obj != null)
									{
										SsAnimation anim_m = (SsAnimation)obj;
										this._dataManager.setAnimDatas(spriteData.FullnameMouse, anim_m);
									}
									else
									{
										if (C.IsShowStoryDataManagerDebugLog)
										{
											MyDebug.Log("NOT FOUND FILE = " + spriteData.filename + ", org = " + spriteData.Org);
												
											this._dataManager.listFailLoadList.Add("ani : " + spriteData.Org);
										}
									}
								}
							}
							else if ( obj != null && bundle != null )
							{
								// 2013.11.18
								SsAnimation anim_da = (SsAnimation)obj;
								// A directly returned object is treated as the main animation and
								// stored under Fullname only.
								this._dataManager.setAnimDatas(spriteData.Fullname, anim_da);
							}
							
							if ( bundle != null )
							{
								bundle.Unload( false );
								bundle = null;
							}
							
							isComplete = true;
						});
					}
					else
					{
						isComplete = true;
					}
				}
				else
				{
					continue;
				}
			}
			
			// Polls once per frame until every flag is true. While callbacks are pending the
			// coroutine stays here, so spriteData, which they capture, is not reassigned.
			while ( isComplete == false || isCompleteRear == false || isCompleteFront == false || isCompleteCenter == false || isSingle == false )
			{
				yield return null;
			}

			// Computed from the index before it advances, so with max 4 the entries report 0, 25,
			// 50 and 75, and the 100 below follows the loop.
			int percent = Mathf.CeilToInt( ( (float)index / (float)max ) * 100 );
			if ( this.evtProgress != null )
			{
				this.evtProgress( percent );
			}
		}

		// 100 is reported even when some entries were skipped or failed.
		if (this.evtProgress != null)
		{
			this.evtProgress( 100 );
		}

		// 2013.09.12 - 임시계약서 이벤트 추가
		if (this.evtFinishedTemporaryData != null)
		{
			// The temporary handler is called once and then cleared; while it is set, evtFinished
			// is not called for that load.
			this.evtFinishedTemporaryData(this._key);
			this.evtFinishedTemporaryData = null;
		}
		else if (this.evtFinished != null)
		{
			this.evtFinished( this._key );
		}

		// 2013.08.06 - 디텍트3의 이미지 로딩창 표시수정
		if (this._isDontShowLoading == false && C.kPROJECT != C.PROJECT.MONEY)
		{
			// Closed under the same condition that opened it, so story loads leave the display
			// untouched.
			C.GM().StopLoading();
		}
	}

	/// <summary> 로드를 시작한다. </summary>
	private void loadStart()
	{
		// An empty list is reached here once loadOnceResource has removed the last entry; it then
		// fires the same completion sequence as load.
		if ( this._listSpriteData.Count == 0 )
		{
			if (this.evtProgress != null)
			{
				this.evtProgress( 100 );
			}
			
			// 2013.09.12 - 임시계약서 이벤트 추가
			if (this.evtFinishedTemporaryData != null)
			{
				this.evtFinishedTemporaryData(this._key);
				this.evtFinishedTemporaryData = null;
			}
			else if (this.evtFinished != null)
			{
				this.evtFinished(this._key);
			}

			// 2013.08.06 - 디텍트3의 이미지 로딩창 표시수정
			if (this._isDontShowLoading == false && C.kPROJECT != C.PROJECT.MONEY)
			{
				C.GM().StopLoading();
			}
		}
		else
		{
			int totalCount = this._listSpriteData.Count;

			if ( this.evtProgress != null )
			{
				// Passes the remaining entry count, not a percent, to the progress handlers.
				this.evtProgress( totalCount );
			}

			// 여러개를 한번에 로딩한다.
			foreach ( SceneData.SpriteData spriteData in this._listSpriteData )
			{
				// Stops starting new entries once more than multiMaxCnt are in flight; the rest
				// wait for a later call.
				if ( this._listLoadingFiles.Count > multiMaxCnt )
				{
					break;
				}

				// 목록에 이미 있으면 넘어간다.
				bool isCheck = false;
				foreach ( SceneData.SpriteData loadingFile in this._listLoadingFiles )
				{
					// An entry already in flight, or one sharing any file name with an in-flight
					// entry, is not started now. It stays in the list and is considered again when
					// a running load finishes and calls loadStart.
					if ( spriteData == loadingFile )
					{
						isCheck = true;
						break;
					}
					else if ( isCheck = checkContainData( spriteData, loadingFile ) )
					{
						break;
					}
				}
				
				if ( isCheck )
				{
				}
				else
				{
					// Added to the in-flight list before its coroutine starts, so later entries in
					// this same pass are compared against it.
					this._listLoadingFiles.Add( spriteData );
					StartCoroutine( loadOnceResource( spriteData ) );
				}
			}
		}
	}

	/// <summary> 로드를 시작한다2. </summary> 
	private IEnumerator loadOnceResource( SceneData.SpriteData spriteData )
	{
		// Mirrors one iteration of load without center images: the same kind of flags are set by
		// callbacks and polled each frame.
		bool isComplete;
		bool isCompleteRear;
		bool isCompleteFront;
		bool isSingle;
		if ( spriteData != null )
		{
			isComplete = false;
			isCompleteRear = false;
			isCompleteFront = false;
			// 사이에 아틀라스때문에 추가..
			isSingle = false;
			
			// Atlas인경우
			if ( spriteData.fileType == SceneData.SpriteData.FileType.ATLAS )
			{
				bool isLoadCheck =  loadAtlas( spriteData.Directory, spriteData.filename );
				isComplete = isCompleteRear = isCompleteFront = isSingle = true;
			}
			// ZMG 인경우
			else if ( spriteData.fileType == SceneData.SpriteData.FileType.ZMG )
			{
				// 기본 이미지를 로드한다. 만약 메모리에 있으면 넘어간다.
				bool isLoadCheck = loadZMGTexture( spriteData.Directory, spriteData.filename, spriteData.textureFormat );
				if ( !isLoadCheck )
				{
					if ( !string.IsNullOrEmpty( spriteData.filename ))
					{
						ResourcesLoadFromLocal loadzmg = gameObject.AddComponent<ResourcesLoadFromLocal>();
						
						loadzmg.LoadFile( spriteData.Directory, spriteData.filename, typeof(Texture2D), delegate(object obj, AssetBundle bundle)
						                 {
							if ( obj != null && bundle != null )
							{
								Texture2D newTexture2D = obj as Texture2D;
								if ( newTexture2D != null )
								{
									this._dataManager.setTexDatas( spriteData.filename, newTexture2D );
								}
							}
							else
							{
								if ( C.IsShowStoryDataManagerDebugLog )
								{
									MyDebug.Log( "NOT FOUND FILE = " + spriteData.filename + ", org = " + spriteData.Org );
									
									this._dataManager.listFailLoadList.Add( "img : " + spriteData.filename );
								}
							}
							
							if ( bundle != null )
							{
								bundle.Unload( false );
								bundle = null;
							}
							
							isSingle = true;
						});
					}
					else
					{
						isSingle = true;
					}
				}
				else
				{
					isSingle = true;
				}
				
				// For ZMG entries only the base image is loaded on this path; front and center
				// images are not requested.
				isCompleteRear = isCompleteFront = isComplete = true;  // ZMG는 Rear가 없습니다 
			}
			else 
			{
				isSingle = true;
				
				if ( !string.IsNullOrEmpty( spriteData.filename ) &&
				    ( !string.IsNullOrEmpty( spriteData.aniname ) || !string.IsNullOrEmpty( spriteData.aninameMouth )) )
				{
					// 후면 이미지를 로드한다.
					if ( !string.IsNullOrEmpty( spriteData.rearImgFilename ) && this._dataManager.isHaveTexData( spriteData.rearImgFilename ) == false )
					{
						ResourcesLoadFromLocal loadRear = gameObject.AddComponent<ResourcesLoadFromLocal>();
						
						loadRear.LoadFile( spriteData.Directory, spriteData.rearImgFilename, typeof( Texture2D ), delegate(object obj, AssetBundle bundle) 
						                  {
							if ( obj != null && bundle != null )
							{
								Texture2D newTexture2D = obj as Texture2D;
								if ( newTexture2D != null )
								{
									this._dataManager.setTexDatas( spriteData.rearImgFilename, newTexture2D );
								}
							}
							else
							{
								if ( C.IsShowStoryDataManagerDebugLog )
								{
									MyDebug.Log( "NOT FOUND FILE = " + spriteData.rearImgFilename + ", org = " + spriteData.Org );
									
									this._dataManager.listFailLoadList.Add( "ani : " + spriteData.rearImgFilename );
								}
							}
							
							if ( bundle != null )
							{
								bundle.Unload( false );
								bundle = null;
							}
							
							isCompleteRear = true;
						});
					}
					else
					{
						isCompleteRear = true;
					}
					
					// 앞 이미지를 로드한다.
					if ( !string.IsNullOrEmpty( spriteData.frontImgFilename ) && this._dataManager.isHaveTexData( spriteData.frontImgFilename ) == false )
					{	
						// 로드 시작..
						ResourcesLoadFromLocal loadRear = gameObject.AddComponent<ResourcesLoadFromLocal>();
						
						loadRear.LoadFile( spriteData.Directory, spriteData.frontImgFilename, typeof( Texture2D ), delegate(object obj, AssetBundle bundle) 
						                  {
							if ( obj != null && bundle != null )
							{
								Texture2D newTexture2D = obj as Texture2D;
								if ( newTexture2D != null )
								{
									this._dataManager.setTexDatas( spriteData.frontImgFilename, newTexture2D );
								}
							}
							else
							{
								if ( C.IsShowStoryDataManagerDebugLog )
								{
									MyDebug.Log( "NOT FOUND FILE = " + spriteData.frontImgFilename + ", org = " + spriteData.Org );
									
									this._dataManager.listFailLoadList.Add( "ani : " + spriteData.frontImgFilename );
								}
							}
							
							if ( bundle != null )
							{
								bundle.Unload( false );
								bundle = null;
							}
							
							isCompleteFront = true;
						});
					}
					else
					{
						isCompleteFront = true;
					}
					
					// 2013.11.15 - 자동타이핑이 true이고... mouse만 있는 경우가 있다. 그런경우에는 지금 그림 체크하는게 그림이 타입이 두개다..
					bool isHaveAnimationData = false;
					
					if (spriteData.fileType == SceneData.SpriteData.FileType.ANI)
					{
						if (!string.IsNullOrEmpty(spriteData.Fullname) && this._dataManager.isHaveAniData(spriteData.Fullname))
						{
							isHaveAnimationData = true;
						}
					}
					else if (spriteData.fileType == SceneData.SpriteData.FileType.ANIMSG)
					{
						if (!string.IsNullOrEmpty(spriteData.FullnameMouse) && !string.IsNullOrEmpty(spriteData.Fullname)) // 둘다
						{
							if (this._dataManager.isHaveAniData(spriteData.FullnameMouse) && this._dataManager.isHaveAniData(spriteData.Fullname))
							{
								isHaveAnimationData = true;
							}
						}
						else if (!string.IsNullOrEmpty(spriteData.FullnameMouse) && string.IsNullOrEmpty(spriteData.Fullname)) // mouse만
						{
							if (this._dataManager.isHaveAniData(spriteData.FullnameMouse))
							{
								isHaveAnimationData = true;
							}
						}
						else if (string.IsNullOrEmpty(spriteData.FullnameMouse) && !string.IsNullOrEmpty(spriteData.Fullname)) // 나머지 케릭터
						{
							if (this._dataManager.isHaveAniData(spriteData.Fullname))
							{
								isHaveAnimationData = true;
							}
						}
						else
						{
							isHaveAnimationData = true;
						}
					}
					
					// 애니를 로드한다.
					if ( isHaveAnimationData == false )
					{
						ResourcesLoadFromLocal load = gameObject.AddComponent<ResourcesLoadFromLocal>();
						
						load.LoadFile( spriteData.Directory, spriteData.filename, typeof(SsAnimation), delegate(object obj, AssetBundle bundle)
						              {
							if ( obj == null && bundle != null )
							{
								// 2013.11.18
								if (!string.IsNullOrEmpty(spriteData.aniname))
								{
									obj = bundle.LoadAsset<SsAnimation>(spriteData.aniname);
									if (obj != null)
									{
										SsAnimation anim_da = (SsAnimation)obj;
										this._dataManager.setAnimDatas(spriteData.Fullname, anim_da);
									}
									else
									{
										if (C.IsShowStoryDataManagerDebugLog)
										{
											MyDebug.Log("NOT FOUND FILE = " + spriteData.filename + ", org = " + spriteData.Org);
											
											this._dataManager.listFailLoadList.Add("ani : " + spriteData.Org);
										}
									}
								}
								
								// 2013.11.18
								if (!string.IsNullOrEmpty(spriteData.aninameMouth))
								{
									obj = bundle.LoadAsset<SsAnimation>(spriteData.aninameMouth);
									if (obj != null)
									{
										SsAnimation anim_m = (SsAnimation)obj;
										this._dataManager.setAnimDatas(spriteData.FullnameMouse, anim_m);
									}
									else
									{
										if (C.IsShowStoryDataManagerDebugLog)
										{
											MyDebug.Log("NOT FOUND FILE = " + spriteData.filename + ", org = " + spriteData.Org);
											
											this._dataManager.listFailLoadList.Add("ani : " + spriteData.Org);
										}
									}
								}
							}
							else if ( obj != null && bundle != null )
							{
								// 2013.11.18
								SsAnimation anim_da = (SsAnimation)obj;
								this._dataManager.setAnimDatas(spriteData.Fullname, anim_da);
							}
							
							if ( bundle != null )
							{
								bundle.Unload( false );
								bundle = null;
							}
							
							isComplete = true;
						});
					}
					else
					{
						isComplete = true;
					}
				}
				else
				{
					// Unlike in load, an entry without a file name or animation name is marked
					// done and still goes through the cleanup below.
					isComplete = isCompleteRear = isCompleteFront = isSingle = true;
				}
			}
			
			// Waits one frame at a time, as in load.
			while ( isComplete == false || isCompleteRear == false || isCompleteFront == false || isSingle == false )
			{
				yield return null;
			}
		}

		// Removed even when the entry was null, so the in-flight count drops and loadStart can
		// start another entry.
		this._listLoadingFiles.Remove( spriteData );

		// After each entry, unused assets are unloaded and a full garbage collection runs before
		// continuing.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		// This frame wait puts the removal below after the loadStart pass that started this
		// coroutine has finished enumerating _listSpriteData.
		yield return null;

		// 로드가 완료되었으면 목록에서 제외한다.
		this._listSpriteData.Remove( spriteData );

		// Starts another pass over the shrunken list; when it is empty, loadStart fires the
		// completion events.
		loadStart();
	}
}
