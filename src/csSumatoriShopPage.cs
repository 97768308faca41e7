/*
 * Shop page that hosts either the coin list or the point list. Both Show methods load the same
 * prefab at full alpha and keep the close action. They attach the list popup as a child, with its
 * own back button hidden and its collider removed. OnClose fades out, runs the close action,
 * closes the page and ends the fade.
 */
using UnityEngine;

public class csSumatoriShopPage : csFullSCComponentBase
{
    System.Action OnClosedPage = null;

    public void OnClose()
    {
        csMoveSceneAnimation.FadeOutAlpha((anim) => {

            // The close action runs before base.OnBack, while the page still exists.
            if (OnClosedPage != null)
            {
                OnClosedPage();
            }

            base.OnBack();

            if (anim != null)
            {
                anim.Remove();
            }
        });
    }

    public static csSumatoriShopPage ShowCoin(System.Action callback1 = null)
    {
        csSumatoriShopPage page = csAssistFunc.LoadTargetProjectPrefab<csSumatoriShopPage>(C.MAINROOT(), "Shop", "SumatoriShopPage");
        page.GetComponent<UIPanel>().alpha = 1.0f;
        page.OnClosedPage = callback1;
        var coinPopup = csCoinListPopup.createInstanceFromPrefab(null);  // コイン一覧のポップアップ               
        coinPopup.transform.parent = page.transform;                    // 親をショップページ配下に格納する
        coinPopup.BackButton.gameObject.SetActive(false);               // ポップアップに表示される戻るボタンを表示しない
        Destroy(coinPopup.GetComponent<BoxCollider>());                 // 親のコライダーを有効にしたいので、ポップアップのコライダーは消す

        return page;
    }


    public static csSumatoriShopPage ShowAsPoint(System.Action callback1 = null)
    {
        csSumatoriShopPage page = csAssistFunc.LoadTargetProjectPrefab<csSumatoriShopPage>(C.MAINROOT(), "Shop", "SumatoriShopPage");
        page.GetComponent<UIPanel>().alpha = 1.0f;
        page.OnClosedPage = callback1;
        var popup = csAsPointListPopup.createInstanceFromPrefab(null);  // ポイント一覧のポップアップ               
        popup.transform.parent = page.transform;                    // 親をショップページ配下に格納する
        popup.BackButton.gameObject.SetActive(false);               // ポップアップに表示される戻るボタンを表示しない
        Destroy(popup.GetComponent<BoxCollider>());                 // 親のコライダーを有効にしたいので、ポップアップのコライダーは消す

        return page;
    }
}
