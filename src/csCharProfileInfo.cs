/*
 * Read-only profile record for one character, built either from the full set of name, image and
 * detail strings or from the short thumbnail, name and profile set. The side list is not passed
 * in. It is looked up by character number on first read and cached. MergeSideStatuses then copies
 * per-stage status entries onto the items of that cached list by matching stage ids.
 */
using System;
using System.Collections.Generic;

public class csCharProfileInfo {

    int _charNo;
    string _unlockStageId;
    string _thumbnail;
    string _image;
    string _imageName;
    string _imageBackground;
    string _name;
    string _nameLast;
    string _nameFirst;
    string _furigana;
    string _furiganaLast;
    string _furiganaFirst;
    string _listname;
    string _codename;
    string _constellations;
    string _bloodType;
    string _skill;
    string _profile;
    int _sort;

    List<ThiefSideMasterData> _sideMasterDataList;

    /// <summary>
    /// Full constructor. Name is not among its parameters and stays null for objects built this
    /// way.
    /// </summary>
    public csCharProfileInfo(int charNo, string unlockStageid, string thumbnail, string image, string imageName, string imageBackground,
                             string nameLast, string nameFirst, string furiganaLast, string furiganaFirst,
                             string listname, string codename, string constellations, string bloodType, string skill, string profile, int sort) {
        this._charNo = charNo;
        _unlockStageId = unlockStageid;
        this._thumbnail = thumbnail;
        this._image = image;
        this._imageName = imageName;
        this._imageBackground = imageBackground;
        this._nameLast = nameLast;
        this._nameFirst = nameFirst;
        this._furiganaLast = furiganaLast;
        this._furiganaFirst = furiganaFirst;
        this._listname = listname;
        this._codename = codename;
        this._constellations = constellations;
        this._bloodType = bloodType;
        this._skill = skill;
        this._profile = profile;
        this._sort = sort;
    }

    /// <summary>
    /// Short constructor. Every field it does not take keeps its default: null for strings and 0
    /// for Sort.
    /// </summary>
    public csCharProfileInfo(int charNo, string thumbnail, string name, string profile) {
        this._charNo = charNo;
        this._thumbnail = thumbnail;
        this._name = name;
        this._profile = profile;
    }

    public int CharNo {
        get { return _charNo; }
    }

    public string UnlockStageId {
        get { return _unlockStageId; }
    }

    public string Thumbnail {
        get { return _thumbnail; }
    }

    public string Image {
        get { return _image; }
    }

    public string ImageName {
        get { return _imageName; }
    }

    public string ImageBackground {
        get { return _imageBackground; }
    }

    public string Name {
        get { return _name; }
    }

    public string NameLast {
        get { return _nameLast; }
    }

    public string NameFirst {
        get { return _nameFirst; }
    }

    public string Furigana {
        get { return _furigana; }
    }

    public string FuriganaLast {
        get { return _furiganaLast; }
    }

    public string FuriganaFirst {
        get { return _furiganaFirst; }
    }

    public string Listname {
        get { return _listname; }
    }

    public string Codename {
        get { return _codename; }
    }

    public string Constellations {
        get { return _constellations; }
    }

    public string BloodType {
        get { return _bloodType; }
    }

    public string Skill {
        get { return _skill; }
    }

    public string Profile {
        get { return _profile; }
    }

    public int Sort {
        get { return _sort; }
    }

    public List<ThiefSideMasterData> SideMasterDataList {
        get {
            // Only a null field triggers the lookup, so one result is reused for the object's
            // life. If the lookup itself returns null, the next read tries again.
            if (_sideMasterDataList == null) {
                _sideMasterDataList = C.GM().StrMgr.SceStage.getThiefSideListAtCharNo(_charNo);
            }
            return _sideMasterDataList;
        }
    }

    public List<ThiefSideMasterData> MergeSideStatuses(List<ThiefSideMasterData> sideStatusList) {
        // This is the cached list itself, not a copy. Merging therefore changes items that every
        // later reader of SideMasterDataList sees, and the returned list is that same instance.
        var mergedList = SideMasterDataList;
        if (sideStatusList != null) {
            foreach (var data in mergedList) {
                // Find returns the first status with an equal StageId, so later duplicates in
                // sideStatusList are ignored. Sides with no match keep their current data.
                var status = sideStatusList.Find(x => x.StageId.Equals(data.StageId));
                if (status != null) {
                    data.mergeSideStatus(status);
                }
            }
        }
        // With a null sideStatusList nothing is merged, and the cached list comes back unchanged.
        return mergedList;
    }
}
