/*
 * One card in the story result grid for a newly unlocked story. setData must be called before
 * Start, which loads the thumbnail named after the story title and picks the normal or premium
 * frame; with no data Start leaves the card unchanged. OnTouchItem passes the data to
 * evTouchedItem, or sends the player to the title screen with an error when there is no data.
 * GetFlipAnimation builds the flip tween that the result screen chains card after card.
 */
using UnityEngine;
using System;
using Scm.Common.GameParameter;
using DG.Tweening;

    public class csSumatoriStoryResultStoryItem : MonoBehaviour
    {
        private const string NORMAL_FRAME = "result_frame_normal";
        private const string PREMIUM_FRAME = "result_frame_premium";

        public delegate void TouchItem(SumatoriFileData data);
        /// <summary>
        /// Set by the result screen; each touch passes this card's data to it.
        /// </summary>
        public TouchItem evTouchedItem = null;

		public Action<SumatoriFileData> opinionCallback = null;

        [SerializeField]
        private UISprite rearCardSprite;

        [SerializeField]
        private UISprite frontCardSprite;

        [SerializeField]
        private UITexture thumbnailTexture;

        private SumatoriFileData _data = null;

        private void Start()
        {
            if (this._data != null)
            {
                Texture2D texture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/result_as_card_" + this._data.StageTitle);
                this.thumbnailTexture.mainTexture = texture;

                // Normal frame by default; premium only when StrPageGroup is exactly "AsPremium".
                this.frontCardSprite.spriteName = csSumatoriStoryResultStoryItem.NORMAL_FRAME;

                if(this._data.StrPageGroup.Equals("AsPremium"))
                {
                    this.frontCardSprite.spriteName = csSumatoriStoryResultStoryItem.PREMIUM_FRAME;
                }
            }
        }

        public void setData(SumatoriFileData data)
        {
            this._data = data;
        }

        public void OnTouchItem()
        {
            if(this._data == null)
            {
                // A card built without stage data cannot open details, so the game returns to the
                // title with an error.
                C.GM().MoveTitleFromDataError(csGameManager.GetLocalString("ER000025"), 7508);
                return;
            }

            if (this.evTouchedItem != null)
                this.evTouchedItem(this._data);
        }

        /// <summary>
        /// Two steps of flipAnimDuration each: the rear turns to 90 degrees (edge-on), then the
        /// front turns to 0; e.g. 0.25 takes 0.5 seconds. Both use the rear's current X and Z
        /// angles, and the card sound plays when the sequence starts.
        /// </summary>
        public Tween GetFlipAnimation(float flipAnimDuration)
        {
            Vector3 eulerAngle = rearCardSprite.transform.eulerAngles;
            Sequence seq = DOTween.Sequence();

            seq.Append(rearCardSprite.transform.DORotate(new Vector3(eulerAngle.x, 90, eulerAngle.z), flipAnimDuration, RotateMode.FastBeyond360));
            seq.Append(frontCardSprite.transform.DORotate(new Vector3(eulerAngle.x, 0, eulerAngle.z), flipAnimDuration, RotateMode.FastBeyond360));

            seq.OnStart(() =>
            {
                C.GM().SoundMgr.play("Project/Sumatori/Sound/se99_ascard");
            });

            return seq;
        }
    }
