/*
 * Holds one scene row's settings together with its sprite slots and light data, parsing
 * colon-separated descriptor strings into them. setData copies a row's plain fields, while each
 * SpriteData is filled by its Init overloads. These look the image name up in the tables under
 * C.GM().StrMgr, build a descriptor such as "I:file:pos" or "A:file:ani:pos:cnt", and pass it down
 * to setAni1. setAni1 splits the descriptor with stringSplitKoron, which keeps colons inside
 * parentheses, and picks a file type from its prefix and part count. Position strings lose their
 * parenthesized tail, which is kept as sub-values. GetSpriteData finds a slot by its composed
 * names.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System;

public class SceneData
{
    /// <summary>
    /// Shared by every SceneData and SpriteData. setAni1 appends a line to its listFailLoadList
    /// when a descriptor has too few parts, but only while C.IsShowStoryDataManagerDebugLog is on
    /// and this field is non-null.
    /// </summary>
    public static csStoryDataManager dataManager;

    public int idx;
    public string sce_master_id;
    public string small_id;
    public string page;
    public string action_id;
    public string link;
    public string content;
    public string mouth_frame;
    public int fontsize;
    public string priority;
    public string alpha;
    public string translate;
    public string dof;
    public string shader;

    /// <summary>
    /// Each layer has a fixed number of slots, sized here. Elements stay null until assigned, and
    /// GetSpriteData skips null slots.
    /// </summary>
    public SpriteData[] bg = new SpriteData[2];
    public SpriteData[] img = new SpriteData[7];
    public SpriteData[] ef_cg = new SpriteData[4];
    public SpriteData[] ef_bg = new SpriteData[2];
    public SpriteData[] heroine = new SpriteData[1];
    public SpriteData[] ef_f = new SpriteData[3];
	public SpriteData[] btn = new SpriteData[1];
    public SpriteData[] particles = new SpriteData[2];
    public LightData light = new LightData();

    public string animation;
    public string sound;
    public string bgm;
    public bool vib;
    public int u_char_no;
    public int u_char_no2;
    public int u_img_no;
    public int frame;

    public string mFramePosition;
    /// <summary>
    /// Stays null until framePosition is first assigned, since only its setter fills it.
    /// </summary>
    Dictionary<string, string> mFramePositionSubValues;
    public Dictionary<string, string> framePositionSubValues { get { return this.mFramePositionSubValues; } }
    /// <summary>
    /// The setter hands the whole string to csAssistFunc.GetSubValues and keeps only the part
    /// before the first '(' as the position, so "L(x=1)" is stored as "L". Unlike
    /// SpriteData.position, a null value is not replaced by an empty string first.
    /// </summary>
    public string framePosition { get { return this.mFramePosition; } 
        set {
            string tValue = value;
            this.mFramePositionSubValues = csAssistFunc.GetSubValues(tValue);
            string[] tSplitPositions = tValue.Split('(');
            tValue = tSplitPositions[0];
            this.mFramePosition = tValue;
        } 
    }
    public int controller;
    public string cam;

    public string delay;
    public string frameColor;
    public string warp;
    public string netabare;
    public string situation;

    /// <summary>
    /// Splits a character image key into up to five underscore-separated parts: character, pose,
    /// clothes, face and face index. Each setter ignores "00", so applying "00_p2_00" over
    /// "c1_p1_x1" changes only the pose and gives "c1_p2_x1".
    /// </summary>
    public class ImgNameData
    {
        public const char C_SEPARATED = '_';
        /// <summary>
        /// A "00" part means the field keeps its current value.
        /// </summary>
        public const string S_THROUGH = "00";
        string _charName;
        string _pose;
        string _clothes;
        string _face;
        string _faceIdx;
        /// <summary>
        /// The first non-empty key passed to SetImgNameData. Later calls never replace it, so
        /// ResetOrginal and Copy rebuild from that first key.
        /// </summary>
        string org = string.Empty;

        public string charName
        {
            get { return _charName; }
            set {
                if (!value.Equals(S_THROUGH))
                    _charName = value;
            }
        }
        public string pose
        {
            get { return _pose; }
            set {
                if (!value.Equals(S_THROUGH))
                    _pose = value;
            }
        }
        public string clothes
        {
            get { return _clothes; }
            set {
                if (!value.Equals(S_THROUGH))
                    _clothes = value;
            }
        }
        public string face
        {
            get { return _face; }
            set {
                if (!value.Equals(S_THROUGH))
                    _face = value;
            }
        }
        public string faceIdx
        {
            get { return _faceIdx; }
            set {
                if (!value.Equals(S_THROUGH))
                    _faceIdx = value;
            }
        }

        /// <summary>
        /// Parts are assigned in order. Missing trailing parts leave their fields unchanged and
        /// parts beyond the fifth are ignored, so "a_b" applied after "x_y_z" gives "a_b_z".
        /// </summary>
        public void SetImgNameData(string data)
        {
            if (string.IsNullOrEmpty(this.org))
                this.org = string.Copy(data);

            var str = data.Split(C_SEPARATED);
            if (1 <= str.Length)
                this.charName = str[0];

            if (2 <= str.Length)
                this.pose = str[1];

            if (3 <= str.Length)
                this.clothes = str[2];

            if (4 <= str.Length)
                this.face = str[3];

            if (5 <= str.Length)
                this.faceIdx = str[4];
        }

        /// <summary>
        /// Reapplies the first key over the current parts. A field that the first key left out or
        /// marked "00" keeps whatever later calls set.
        /// </summary>
        public void ResetOrginal() {
            this.SetImgNameData(this.org);
        }

        /// <summary>
        /// The first three parts are always joined, and a null part concatenates as empty. Face and
        /// face index are appended only when non-empty, so charName "c1", pose "p1", clothes "x1"
        /// and no face yield "c1_p1_x1".
        /// </summary>
        public string GetImgName()
        {
            string result = charName + C_SEPARATED
                          + pose + C_SEPARATED
                          + clothes;

            if (!string.IsNullOrEmpty(face))
                result += C_SEPARATED + face;

            if (!string.IsNullOrEmpty(faceIdx))
                result += C_SEPARATED + faceIdx;

            return result;
        }

        public static string[] SplitFaceId(string faceId)
        {
            return faceId.Split(C_SEPARATED);
        }

        /// <summary>
        /// True only when the first key rebuilds to the same text. A key with a "00" face part, for
        /// example, never matches, because that part is skipped when the name is rebuilt.
        /// </summary>
        public bool isOriginalName() {
            return this.org.Equals(this.GetImgName());
        }

        /// <summary>
        /// Builds a fresh instance from the source's first key only, so parts changed on the source
        /// after that are not carried over.
        /// </summary>
        public static ImgNameData Copy(ImgNameData data) {
            var d = new ImgNameData();
            d.SetImgNameData(data.org);
            return d;
        }
    }


    public LightData GetLightData()
    {
        return light;
    }

    /// <summary>
    /// Parsed from a colon-separated light descriptor: a type letter, position, hex colour,
    /// intensity and an optional animation name.
    /// </summary>
    public class LightData
    {
        public enum Type
        {
            None,
            All,
            BGOnly
        }

        public Type type;
        public string position;
        public float intensity;
        public string animation;
        
        public Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        public LightData() { }

        /// <summary>
        /// org is stored before anything else, so isNone reflects the latest input. With
        /// "F:C:FFFFFFFF:1.5" the type becomes All, the position "C", the intensity 1.5 and the
        /// animation empty. Fewer than four parts only logs an error and leaves the earlier fields
        /// as they were.
        /// </summary>
        public void Init(string data)
        {
            this.org = data;
            if (isNone())
            {
                type = Type.None;
            }
            else
            {
                string[] source = SceneData.stringSplitKoron(data);
                if (source.Length < 4)
                {
                    Debug.LogError("LIGHT DATA ERROR");
                }
                else
                {
                    // Only "B" and "F" are recognised. Any other letter logs an error, but the
                    // remaining parts are still parsed.
                    switch (source[0])
                    {
                        case "B":
                            type = Type.BGOnly;
                            break;
                        case "F":
                            type = Type.All;
                            break;
                        default:
                            type = Type.None;
                            Debug.LogError("LIGHT DATA ERROR none type");
                            break;
                    }
                    position = source[1];
                    // The colour part is read as a hexadecimal unsigned integer; text that is not
                    // plain hex digits makes uint.Parse throw a FormatException.
                    color = NGUIMath.HexToColor(uint.Parse(source[2], NumberStyles.HexNumber));
                    // Parsed with the invariant culture, so the decimal separator is always '.'.
                    intensity = float.Parse(source[3], CultureInfo.InvariantCulture);
                    // The fifth part is optional, and anything past it is ignored.
                    animation = source.Length > 4 ? source[4] : string.Empty;
                }
            }
        }

        public string org;
        public bool isNone()
        {
            return string.IsNullOrEmpty(this.org);
        }
    }

    /// <summary>
    /// One sprite slot. The Init overloads resolve a name into a descriptor string, and setAni1
    /// decodes that string into file, animation, atlas sprite and position fields.
    /// </summary>
    public class SpriteData
    {
        public enum SpriteType
        {
            NONE,
            BG,
            IMG,
            EFFECT_BG,
            EFFECT_CG,
            EFFECT_F,
            BTN,
            PARTICLES
        }
        public enum FileType
        {
            NONE,
            ZMG,
            ANI,
            ANIMSG,
            ATLAS,
            PARTICLE
        }
        public enum PlayType
        {
            NONE,
            CHANGE_ANI,
            CHANGE_MES
        }
        public SpriteType spriteType = SpriteType.NONE;
        public FileType fileType = FileType.NONE;
		public TextureFormat textureFormat = TextureFormat.RGBA32;

        /// <summary>
        /// Maps quality strings from the sprite tables to texture formats. InitIMG and InitBGEF
        /// index it directly, so the quality they receive must be one of these three keys or the
        /// lookup throws.
        /// </summary>
        private Dictionary<string, TextureFormat> textureQualityDic = new Dictionary<string, TextureFormat>() {
			{"32bit", TextureFormat.RGBA32},
			{"16bit", TextureFormat.RGBA4444},
			{"24bit", TextureFormat.RGB24},
		};
        public string filename;
        public string aniname;
        public string aninameMouth;
        public string spriteName;
        public string shader;
        public string btnTitle;
        public string btnEvent;
        public float btnTitleR;
        public float btnTitleG;
        public float btnTitleB;
        public string uCharNo;

        Dictionary<string, string> mSubValues;
        public Dictionary<string, string> SubValues { get { return this.mSubValues; } }
        public string mPosition;
        /// <summary>
        /// The setter turns null into an empty string, passes the full text to
        /// csAssistFunc.GetSubValues and stores only what precedes the first '('. Writing mPosition
        /// directly skips that parsing and leaves SubValues as they were.
        /// </summary>
        public string position
        {
            get
            {
                return this.mPosition;
            }
            set
            {
                string tValue = value;
                if (tValue == null) { tValue = string.Empty; }
                this.mSubValues = csAssistFunc.GetSubValues(tValue);
                string[] tSplitPositions = tValue.Split('(');
                tValue = tSplitPositions[0];
                this.mPosition = tValue;
            }
        }
        /// <summary>
        /// Rebuilds the text with its sub-values, joined with ':' in dictionary enumeration order.
        /// mPosition "C" with sub-values x=10 and y=5 gives "C(x=10:y=5)"; a non-null empty
        /// dictionary gives "C()".
        /// </summary>
        public string orgPosition
        {
            get
            {
                var pos = mPosition;
                if (mSubValues != null)
                {
                    pos += "(";
                    bool first = true;
                    foreach (var s in mSubValues.Keys) {
                        if (first) {
                            first = false;
                        } else {
                            pos += ":";
                        }
                        pos += s + "=" + mSubValues[s];
                    }
                    pos += ")";
                }
                return pos;
            }
        }
        /// <summary>
        /// Frame count from the last part of an animation descriptor; setAni1 sets it to -1 for
        /// "NONE".
        /// </summary>
        public int cnt = 0;
        public string _org;
        /// <summary>
        /// Never returns null; a null or empty descriptor reads as empty.
        /// </summary>
        public string Org
        {
            get
            {
                return string.IsNullOrEmpty(_org) ? string.Empty : _org;
            }
            set
            {
                _org = value;
            }
        }

        public PlayType playType = PlayType.NONE;
        /// <summary>
        /// 前面の画像のファイル名。sideImgKeyの代わり。
        /// </summary>
        public string frontImgFilename;
        /// <summary>
        /// 表情差分の真ん中から最新の立ち絵に滑らかに表情を移行するのに使われる。（仮）。
        /// </summary>
        public string centerImgFilename;
        /// <summary>
        /// 後ろにある差分立ち絵。
        /// </summary>
        public string rearImgFilename;

        public string imgKey;
        public string doubtFailFaceId;
        /// <summary>
        /// 画像の縦横サイズ。
        /// </summary>
        public Vector2 size;

        /// <summary>
        /// Needs at least three underscore parts in filename: "c1_p1_x1_f2" gives "c1_p1_x1", while
        /// "c1_p1" gives an empty string.
        /// </summary>
        public string imgPoseClothName { get {

                if (string.IsNullOrEmpty(filename))
                    return string.Empty;

                string[] str = filename.Split(ImgNameData.C_SEPARATED);
                if (2 < str.Length)
                    return str[0] + ImgNameData.C_SEPARATED + str[1] + ImgNameData.C_SEPARATED + str[2];
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Needs at least two parts: "c1_p1_x1" gives "c1_p1", and "c1" gives an empty string.
        /// </summary>
        public string imgPoseName { get {

                if (string.IsNullOrEmpty(filename))
                    return string.Empty;

                string[] str = filename.Split(ImgNameData.C_SEPARATED);
                if (1 < str.Length)
                    return str[0] + ImgNameData.C_SEPARATED + str[1];
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// A name with no position defaults to "C". Each branch asks its StrMgr table for a
        /// descriptor and falls back to the raw name when the table returns nothing. The result
        /// then goes through InitBGEF, InitBTN or InitParticles into setAni1.
        /// </summary>
        public void Init(string imgName, SpriteType t, string imgPos)
        {
            this.imgKey = imgName;
            if (!string.IsNullOrEmpty(imgName) && string.IsNullOrEmpty(imgPos))
            {
                imgPos = "C";
            }
			
            string data = string.Empty;
            var efBgData = string.Empty;
            var efBgPos = string.Empty;
			string uCharNo = string.Empty;
            string btnTitle = string.Empty;
            string btnEvent = string.Empty;
            float r = 0;
            float g = 0;
            float b = 0;
            string texQuality = string.Empty;

            spriteType = t;
            string frontImg = string.Empty;
            string centerImg = string.Empty;

            string shader = string.Empty;
			            
            if(t == SpriteType.BG) {
                // Starts at the background size. The callback replaces each axis only with a
                // positive value, so w=0 and h=720 keep the default width and set the height to
                // 720.
                Vector2 size = new Vector2(C.BG_WIDTH, C.BG_HEIGHT);
                data = C.GM ().StrMgr.Bgs.getSpriteInfo (imgName, imgPos, 
                    delegate(int w, int h) {
                    size.x = w > 0 ? w: size.x;
                    size.y = h > 0 ? h: size.y;
                });

                // 背景情報が存在しない場合は従来処理
                if (string.IsNullOrEmpty (data)) {
                    data = imgName;
                }
                else {
                    shader = C.GM().StrMgr.Bgs.getShader(imgName);
                }
                
                // The quality is looked up even when the table had no entry, and InitBGEF needs it
                // to be a textureQualityDic key.
                texQuality = C.GM().StrMgr.Bgs.getQuality(imgName);

                this.InitBGEF(data, t, efBgData, efBgPos, size, uCharNo, shader, texQuality);
            }
            else if(t == SpriteType.PARTICLES) {
                // "NONE" is passed through unchanged, so setAni1 clears the file name, animation
                // name and position. Any other name becomes "P:name:pos", which setAni1 reads as
                // spriteName and position.
                if(imgName.Equals("NONE")){
                    data = "NONE";
                }
                else {
                    data = "P:" + imgName + ":" + imgPos;
                }
                this.InitParticles(data);
            }
			else if(t == SpriteType.BTN) {
				// Buttons start at zero size and take their title, colour, size and event from the
				// callback. InitBTN leaves textureFormat untouched, so it keeps its current value,
				// which is RGBA32 on a new object.
				Vector2 size = new Vector2(0, 0);
				data = C.GM ().StrMgr.Btns.getSpriteInfo (imgName, imgPos, 
					delegate(string title, float red, float green, float blue, int w, int h, string ev) {
					btnTitle = title;
					r = red;
					g = green;
					b = blue;
					size.x = w > 0 ? w: size.x;
					size.y = h > 0 ? h: size.y;
					btnEvent = ev;
				});

                // ボタン情報が存在しない場合は従来処理
				if (string.IsNullOrEmpty (data)) {
					data = imgName;
				}
				
				this.InitBTN (data, t, size, btnTitle, r, g, b, btnEvent);
			}
            else {
                // Every type other than BG, PARTICLES and BTN lands here. EFFECT_BG starts from
                // the background size and the rest from the effect CG size, with positive callback
                // values overriding each axis.
                Vector2 size = new Vector2(C.EF_CG_WIDTH, C.EF_CG_HEIGHT);
                if(t == SpriteType.EFFECT_BG) {
                   size = new Vector2(C.BG_WIDTH, C.BG_HEIGHT);
                }

                data = C.GM ().StrMgr.Efs.getSpriteInfo (imgName, imgPos, 
                    delegate(int w, int h, string charNo) {
                        size.x = w > 0 ? w: size.x;
                        size.y = h > 0 ? h: size.y;

                        // An empty character number from the callback is ignored.
                        if (!string.IsNullOrEmpty(charNo)) {
                            uCharNo = charNo;
                        }
                    });

                // エフェクト情報が存在しない場合は従来処理
                if (string.IsNullOrEmpty (data)) {
                    data = imgName;
                }
                else {
                    shader = C.GM().StrMgr.Efs.getShader(imgName);
                }
                
                texQuality = C.GM().StrMgr.Efs.getQuality(imgName);

                // frontImg and centerImg are still empty here, so the layered image filenames end
                // up empty.
                this.InitBGEF(data, t, frontImg, centerImg, size, uCharNo, shader, texQuality);
            }

            // 有効な要素が取得できなかった場合、posにメッセージを表示
            if(string.IsNullOrEmpty(data) && !string.IsNullOrEmpty(imgPos)) { position = imgPos; }
		}

        /// <summary>
        /// Character image variant. It reads the Imgs table entry and builds the descriptor by
        /// priority: eye and mouth animation, then single animation, then single image, then a rear
        /// image with front or center layers. Keys read with the indexer are expected to exist in
        /// the entry; only center_img, shader and quality are checked with ContainsKey first.
        /// </summary>
        public void Init(string imgName, string imgPos)
        {
			this.imgKey = imgName;
			
            if (!string.IsNullOrEmpty(imgName) && string.IsNullOrEmpty(imgPos))
            {
                imgPos = "C";
            }

            Dictionary<string, string> infoDic = C.GM().StrMgr.Imgs.getDic(imgName);

			string data = string.Empty;
			SpriteType t = SpriteType.IMG;

            string frontImg = string.Empty;
            string centerImg = string.Empty;
            string rearImg = string.Empty;

            string doubtFailFaceId = string.Empty;

            string uCharNo = string.Empty;
            string shader = string.Empty;
            // Defaults to "32bit" when there is no entry or the entry has no quality key.
            string texQuality = "32bit";

			if (infoDic != null) {
				if (!string.IsNullOrEmpty (infoDic ["ani_file"]) && !string.IsNullOrEmpty (infoDic ["mouth"]) &&
					!string.IsNullOrEmpty (infoDic ["cnt"])) {
                    frontImg = infoDic["front_img"];
                    rearImg = infoDic["rear_img"];
					string fname = infoDic ["ani_file"];
					string eye = infoDic ["eye"];
					string mouth = infoDic ["mouth"];
					string cnt = infoDic ["cnt"];

					// Six parts, which setAni1 reads as ANIMSG: "A:f:e:m:C:3" gives filename "f",
					// aniname "e", aninameMouth "m", position "C" and cnt 3.
					data = "A:" + fname + ":" + eye + ":" + mouth + ":" + imgPos + ":" + cnt;
				}
				else if (!string.IsNullOrEmpty (infoDic ["ani_file"]) &&
					!string.IsNullOrEmpty (infoDic ["animation"])) {
					string fname = infoDic ["ani_file"];
					string ani = infoDic ["animation"];
					string cnt = infoDic ["cnt"];

					// Five parts, read as ANI. If cnt is empty, the trailing ':' leaves an empty
					// last part that stringSplitKoron drops, so only four parts arrive and the ANI
					// branch is not chosen.
					data = "A:" + fname + ":" + ani + ":" + imgPos + ":" + cnt;
				}
				else if (!string.IsNullOrEmpty (infoDic ["img"])) {
					data = "I:" + infoDic ["img"] + ":" + imgPos;
				}
				else if (!string.IsNullOrEmpty (infoDic ["rear_img"]) && !string.IsNullOrEmpty (infoDic ["front_img"])
					|| !string.IsNullOrEmpty (infoDic ["rear_img"]) && !string.IsNullOrEmpty (infoDic ["center_img"])) {

					// The rear image is the sprite itself. The front image is kept separately, and
					// a center image is kept only for the DETECT2 and SUMATORI projects.
					data = "I:" + infoDic ["rear_img"] + ":" + imgPos;
					frontImg = infoDic["front_img"];

					if ((C.kPROJECT == C.PROJECT.DETECT2 || C.kPROJECT == C.PROJECT.SUMATORI)
						&& infoDic.ContainsKey("center_img") && !string.IsNullOrEmpty(infoDic["center_img"])) {
						centerImg = infoDic["center_img"];
					}
				}

                if (!string.IsNullOrEmpty(infoDic["doubt_fail_face_id"])) {
                    doubtFailFaceId = infoDic["doubt_fail_face_id"];
                }

                if (!string.IsNullOrEmpty("u_char_no")) {
                    uCharNo = infoDic["u_char_no"];
                }

                if (infoDic.ContainsKey("shader")) {
                    shader = infoDic["shader"];
                }

                if (infoDic.ContainsKey("quality")) {
                    texQuality = infoDic["quality"];
                }
			}
			else {
				// Without a table entry the raw name is used as the descriptor, so a name like
				// "I:file:pos" can be given directly.
				data = imgName; 
			}

            this.InitIMG(data, t, frontImg, centerImg, rearImg, Vector2.zero, 
                doubtFailFaceId, uCharNo, shader, texQuality);

			// 有効な要素が取得できなかった場合、にメッセージを表示
			if(string.IsNullOrEmpty(data) && !string.IsNullOrEmpty(imgPos)) { position = imgPos; }
        }

        /// <summary>
        /// Common step for all variants. doubtFailFaceId changes only for IMG sprites. The layered
        /// filenames and size are assigned after parsing and overwrite earlier values, even with
        /// empty strings.
        /// </summary>
        public void Init(string data, SpriteType t, string frontImg, string centerImg, string rearImg, Vector2 size, 
            string failFaceId)
        {
            if (t == SpriteType.IMG) {
                this.doubtFailFaceId = failFaceId;
            }

            this.setAni1(data, t);
            this.frontImgFilename = frontImg;
            this.centerImgFilename = centerImg;
            this.rearImgFilename = rearImg;
            this.size = size;
        }


		public void InitIMG(string data, SpriteType t, string frontImg, string centerImg, string rearImg, Vector2 size,
            string failFaceId, string uCharNo, string shader, string quality)
		{
            // failFaceId is passed on, so doubtFailFaceId is set from it here for IMG sprites.
            this.Init(data, t, frontImg, centerImg, rearImg, size, failFaceId);
			this.uCharNo = uCharNo;
			this.shader = shader;
			
            // Throws when quality is not "32bit", "16bit" or "24bit".
            this.textureFormat = textureQualityDic[quality];
		}

		public void InitBGEF(string data, SpriteType t, string frontImg, string rearImg, Vector2 size, string uCharNo, string shader, string quality) {
            // Backgrounds and effects have no center layer and no fail face ID.
            this.Init(data, t, frontImg, string.Empty, rearImg, size, null);
			this.uCharNo = uCharNo;
			this.shader = shader;

            this.textureFormat = textureQualityDic[quality];
        }

		public void InitBTN(string data, SpriteType t, Vector2 size, string title, float r, float g, float b, string ev) {
            this.Init(data, t, string.Empty, string.Empty, string.Empty, size, null);
			this.btnTitle = title;
			this.btnEvent = ev;
			this.btnTitleR = r;
			this.btnTitleG = g;
			this.btnTitleB = b;
        }

        public void InitParticles(string data) {
            // Particles get a unit size rather than a measured one.
            this.Init(data, SpriteType.PARTICLES, string.Empty, string.Empty, string.Empty, Vector2.one, null);
		}

		/// <summary>
		/// Decodes the descriptor. An empty one sets _org to empty and sets spriteType, but parses
		/// nothing. Otherwise the sprite type and the first part pick fileType: PARTICLES gives
		/// PARTICLE, and BTN gives ZMG for "I" or ATLAS otherwise. Other types give ZMG for "I",
		/// ANI for five parts and ANIMSG for six; any other shape keeps fileType's current value.
		/// </summary>
		void setAni1(string data, SpriteType t) {
			this._org = data;
			this.spriteType = t;
			if(this._org == null) { this._org = string.Empty; }
            if (!string.IsNullOrEmpty(data))
            {
				if (isNone() == true)
				{
					// Assigning through the position setter also resets the sub-values from an
					// empty string.
					this.filename = this.aniname = this.position = string.Empty;
					this.cnt = -1;
				}
				else
				{
					string[] source = SceneData.stringSplitKoron(data);
                    if (spriteType == SpriteType.PARTICLES)
                    {
                        fileType = FileType.PARTICLE;
                    }
                    else if (spriteType == SpriteType.BTN)
                    {
                        if (source[0].Equals("I"))
                        {
                            fileType = FileType.ZMG;
                        }
                        else
                        {
                            fileType = FileType.ATLAS;
                        }
                    }
					else if(source[0].Equals("I")) {
						fileType = FileType.ZMG;
					}
                    else if (source.Length == 5)
                    {
                        fileType = FileType.ANI;
                    }
                    else if (source.Length == 6)
                    {
                        fileType = FileType.ANIMSG;
                    }                    

                    // The second part is the file name for every kind, including particles, whose
                    // sprite name repeats it.
                    if(1 < source.Length) { this.filename = source[1]; }
                    // fileType can carry over from an earlier call on the same object, so the part
                    // count is checked again before indexing.
                    if (fileType == FileType.ANI)
                    {
                        if (source.Length < 5)
                        {
                            Debug.LogError("data is = " + data);
                            if (C.IsShowStoryDataManagerDebugLog && dataManager != null)
                                dataManager.listFailLoadList.Add("ani : " + data + ", type : " + t);
                        }
                        else
                        {
                            this.aniname = source[2];
                            this.position = source[3];
                            this.cnt = csAssistFunc.ToInt(source[4]);
                        }
                    }
                    else if (fileType == FileType.ANIMSG)
                    {
                        if (source.Length < 6)
                        {
                            Debug.LogError("data is = " + data);
                            if (C.IsShowStoryDataManagerDebugLog && dataManager != null)
                                dataManager.listFailLoadList.Add("ani : " + data + ", type : " + t);
                        }
                        else
                        {
                            this.aniname = source[2];
                            this.aninameMouth = source[3];
                            this.position = source[4];
                            this.cnt = csAssistFunc.ToInt(source[5]);
                        }
                    }
                    else if (fileType == FileType.ATLAS)
                    {
                        if (source.Length < 4)
                        {
                            Debug.LogError("data is = " + data);
                            if (C.IsShowStoryDataManagerDebugLog && dataManager != null)
                                dataManager.listFailLoadList.Add("atlas : " + data + ", type : " + t);
                        }
                        else
                        {
                            this.spriteName = source[2];
                            this.position = source[3];
                        }
                    }
                    else if (fileType == FileType.PARTICLE)
                    {
                        // Reads "P:name:pos" as sprite name and position, which needs at least
                        // three parts.
                        this.spriteName = source[1];
                        this.position = source[2];
                    }
                    else
                    {
                        // Image descriptors: "I:bg01:C(x=1:y=2)" splits into three parts, giving
                        // filename "bg01" and position "C" with the bracketed sub-values parsed.
                        if (source.Length < 3)
                        {
                            Debug.LogError("data is = " + data + ", type = " + t);
                            if (C.IsShowStoryDataManagerDebugLog && dataManager != null)
                                dataManager.listFailLoadList.Add("ani : " + data + ", type : " + t);
                        }
                        else
                        {
                            this.position = source[2];
                        }
                    }
				}
            }
        }

        /// <summary>
        /// Folder prefix by sprite type. NONE gives an empty prefix, so Path is then just the file
        /// name; for BG with filename "bg01", Path is "BG/bg01".
        /// </summary>
        public string Directory
        {
            get
            {
				if (spriteType == SpriteType.BG) return "BG/";
				else if (spriteType == SpriteType.IMG) return "CHAR/";
				else if (spriteType == SpriteType.EFFECT_BG) return "EF/";
				else if (spriteType == SpriteType.EFFECT_F) return "EF/";
				else if (spriteType == SpriteType.EFFECT_CG) return "EF/";
				else if (spriteType == SpriteType.BTN) return "BTN/";
				else if (spriteType == SpriteType.PARTICLES) return "PARTICLES/";
                else return string.Empty;
            }
        }
        public string Path { get { return this.Directory + this.filename; } }
        /// <summary>
        /// These properties join filename and the animation, mouth or atlas name with no separator,
        /// so filename "f" and aniname "idle" give "fidle". Fullname and FullnameMouse return empty
        /// when their name is empty, and GetSpriteData matches against them.
        /// </summary>
        public string Fullname { get { if(!string.IsNullOrEmpty(this.aniname)) { return this.filename + this.aniname; } else { return string.Empty; } } }
        public string FullnameMouse { get { if(!string.IsNullOrEmpty(this.aninameMouth)) { return this.filename + this.aninameMouth; } else { return string.Empty; } } }
        public string FullnameAtlas { get { return this.filename + this.spriteName; } }
        /// <summary>
        /// Case-sensitive comparison with "NONE". It relies on _org being non-null, which setAni1
        /// ensures.
        /// </summary>
        public bool isNone()
        {
            return this._org.Equals("NONE");
        }
        public bool IsNullOrEmpty()
        {
            return string.IsNullOrEmpty(this._org);
        }
        /// <summary>
        /// Compares descriptor strings only. This is an overload, not an override of object.Equals,
        /// so collections using default equality do not call it.
        /// </summary>
        public bool Equals(SpriteData data)
        {
            return this._org.Equals(data._org);
        }

        /// <summary>
        /// Parses imgKey afresh on every read and returns null for non-IMG sprites or an empty key.
        /// Changing the returned object does not alter this sprite.
        /// </summary>
        public ImgNameData ImgNameData
        {
            get {
                if (string.IsNullOrEmpty(this.imgKey))
                    return null;

                if (spriteType != SpriteType.IMG)
                    return null;

                var d = new ImgNameData();
                d.SetImgNameData(this.imgKey);
                return d;
            }
        }

        /// <summary>
        /// 疑似コピー。
        /// 画像、立ち位置、サブバリューを保有するが、アニメーションや顔アイコン、使われている画像たちはコピーしない。
        /// </summary>
        public static SpriteData Copy(SpriteData org) {
            // Rebuilds the copy by running Init again with the key and bare position, so the
            // StrMgr lookups repeat. Setting position then resets the sub-values from a
            // bracket-free string, which is why they are restored afterwards as a new dictionary
            // that the copy does not share with the original.
            if (org == null || org.IsNullOrEmpty()) return null;

            var r = new SpriteData();
            if (org.spriteType == SpriteType.IMG) {
                r.Init(org.imgKey, org.mPosition);
            } else {
                r.Init(org.imgKey, org.spriteType, org.mPosition);
            }

            r.position = org.position;
            if (org.SubValues != null) {
                r.mSubValues = new Dictionary<string, string>(org.SubValues);
            }

            r.rearImgFilename = org.rearImgFilename;
            r.centerImgFilename = org.centerImgFilename;
            r.frontImgFilename = org.frontImgFilename;

            r.uCharNo = org.uCharNo;

            r.shader = org.shader;

            return r;
        }
    }

    /// <summary>
    /// Splits on ':' only at bracket depth zero, so "I:bg:C(x=1:y=2)" gives "I", "bg" and
    /// "C(x=1:y=2)". Empty middle parts are kept ("a::b" gives "a", "", "b"), an empty last part is
    /// dropped ("a:" gives just "a"), and an empty string gives an empty array.
    /// </summary>
    private static string[] stringSplitKoron(string str)
    {
        List<string> list = new List<string>();

        //括弧内にコロンが入っていた場合にsplitすると分割が崩れてしまう為、処理を変更しました。
        string tStrValue = string.Empty; 

        int count = 0;
        foreach (var chr in str) {
            if (chr == '(') {
                count++;
            }
            // A stray ')' takes the depth below zero, after which no further colon splits.
            if (chr == ')') {
                count--;
            }

            if (chr == ':' && count == 0) {
                list.Add(tStrValue);
                tStrValue = string.Empty;
            }
            else {
                tStrValue += chr;
            }
        }
        if(!string.IsNullOrEmpty(tStrValue)) {
            list.Add(tStrValue);
        }

        return list.ToArray();
    }

    /// <summary>
    /// Copies a row's plain fields; framePosition goes through its setter, so its sub-values are
    /// parsed. sce_master_id, the sprite slots and light are left unchanged.
    /// </summary>
    public void setData(int idx, string smallId, string page, string actionId, string link, string content, string mouthFrame,
                        string animation, string sound, string bgm, bool vib, int uCharNo, int uCharNo2, int uImgNo, int frame,
                        string framePosition, int controller, string cam, int fontSize, string priority, string alpha,
						string translate, string dof, string shader,
                        string delay, string frameColor, string warp, string netabare, string situation)
    {
        this.idx = idx;
        small_id = smallId;
        this.page = page;
        action_id = actionId;
        this.link = link;
        this.content = content;
        this.mouth_frame = mouthFrame;
        this.animation = animation;
        this.sound = sound;
        this.bgm = bgm;
        this.vib = vib;
        this.u_char_no = uCharNo;
        this.u_char_no2 = uCharNo2;
        this.u_img_no = uImgNo;
        this.frame = frame;
        this.framePosition = framePosition;
        this.controller = controller;
        this.cam = cam;
        this.fontsize = fontSize;
        this.priority = priority;
        this.alpha = alpha;
		this.translate = translate;
		this.dof = dof;
		this.shader = shader;
        this.delay = delay;
        this.frameColor = frameColor;
        this.warp = warp;
        this.netabare = netabare;
        this.situation = situation;
    }

    /// <summary>
    /// Searches the layers in the order listed below and returns the first slot whose animation
    /// name, mouth name, front or rear image file or atlas name equals the key. An empty key
    /// returns null at once, which also keeps empty names from matching.
    /// </summary>
    public SpriteData GetSpriteData(string key)
    {
        if (string.IsNullOrEmpty(key))
            return null;

        var lis = new List<SpriteData[]>();
        lis.Add(bg);
        lis.Add(img);
        lis.Add(ef_cg);
        lis.Add(ef_bg);
        lis.Add(heroine);
        lis.Add(ef_f);
        lis.Add(btn);
        lis.Add(particles);

        foreach (var spriteData in lis) {
            foreach (var sp in spriteData)
            {

                if (sp == null)
                    continue;

                if (sp.Fullname != null && key.Equals(sp.Fullname) || sp.FullnameMouse != null && key.Equals(sp.FullnameMouse))
                {
                    return sp;
                }


                if (sp.frontImgFilename != null && key.Equals(sp.frontImgFilename) || sp.rearImgFilename != null && key.Equals(sp.rearImgFilename))
                {
                    return sp;
                }

                if (sp.FullnameAtlas != null && key.Equals(sp.FullnameAtlas)) {
                    return sp;
                }
            }
        }

        return null;
    }
}
