/*
 * Holds a fixed script of pages in three parallel lists (speaker id, dialogue text and camera
 * event name) that Start fills once. getScenario returns the current page as "speaker:text:event"
 * and advances, returning null past the last page, and ResetPage rewinds to the first. Event names
 * come from CameraEvent.ToString, so they are the strings cs3DRoomCameraController.CameraAnimation
 * looks up. NONE has no matching title there.
 */
using UnityEngine;
using System.Collections.Generic;

public class cs3DRoomScenarioController : MonoBehaviour
{
	List<string> _char = new List<string>();
	List<string> _scenario = new List<string>();
	List<string> _animation = new List<string>();
	int _page = 0;

	void Start()
	{
        InitScenario();
	}

	public string getScenario()
	{
		// Only _char is checked. The other lists match it in length because InitScenario adds to
		// all three for each page.
		if (_page >= _char.Count) { return null; }
		// The parts are joined with an ASCII ':', so splitting on it yields three fields only
		// while the text holds no ASCII colon. The full-width punctuation used in the text does
		// not count.
		string str = _char[_page] + ":" + _scenario[_page] + ":" + _animation[_page];
		_page++;
		return str;
	}

	/// <summary>
	/// Maps 0 to 7 to fixed name strings; any other value gives an empty string.
	/// </summary>
	public static string getName(int i)
	{
		switch(i)
		{
			case 0 : return "iti";
			case 1 : return "ni";
			case 2 : return "san";
			case 3 : return "yon";
			case 4 : return "gon";
			case 5 : return "roku";
			case 6 : return "nana";
			case 7 : return "hachi";
		}

		return string.Empty;
	}

	public void ResetPage()
	{
		_page = 0;
	}
    
	private void InitScenario()
	{
		// The lists are appended to, not cleared, so a second call would repeat every page after
		// the first set.
		_page = 0;

		// The opening page has empty text and only moves the camera.
		_char.Add("0");
		_scenario.Add("");
		_animation.Add(cs3DRoomCameraController.CameraEvent.TRACKIN.ToString());

		_char.Add("0");
		_scenario.Add("今日の夜ごはんは？");
		// A NONE page changes the text but starts no camera animation.
		_animation.Add(cs3DRoomCameraController.CameraEvent.NONE.ToString());

		_char.Add("4");
		_scenario.Add("本格、グリーンカレーだ");
		_animation.Add(cs3DRoomCameraController.CameraEvent.TALK2.ToString());

		_char.Add("4");
		_scenario.Add("グリーンカレーというより、緑色のカレーってだけだ。");
		_animation.Add(cs3DRoomCameraController.CameraEvent.FADEIN3.ToString());

		_char.Add("6");
		_scenario.Add("大丈夫なのかそれは");
		_animation.Add(cs3DRoomCameraController.CameraEvent.TALK2.ToString());

		_char.Add("4");
		_scenario.Add("でもとても美味しいさ。問題ない。");
		_animation.Add(cs3DRoomCameraController.CameraEvent.TALK2.ToString());

		_char.Add("4");
		_scenario.Add("材料は、、、ほうれん草、チンゲサイ、クレソン、ししとう、ライム、タマネギ、サラダ油、オールスパイス、鶏肉、レッドペッパー、ターメリック、クミン、ヨーグルト、豆乳、コンソメブロック、塩、小麦粉、お湯、を用意してくれ");
		_animation.Add(cs3DRoomCameraController.CameraEvent.FADEIN1.ToString());

		_char.Add("0");
		_scenario.Add("材料いっぱ〜い！");
		_animation.Add(cs3DRoomCameraController.CameraEvent.TALK1.ToString());

		_char.Add("4");
		_scenario.Add("本格だからな");
		_animation.Add(cs3DRoomCameraController.CameraEvent.TALK2.ToString());



		_char.Add("5");
		_scenario.Add("ここからは私がかわりますね");
		_animation.Add(cs3DRoomCameraController.CameraEvent.TALK2.ToString());

		_char.Add("5");
		_scenario.Add("まずは、グリーンペーストを作りますよ。さっきの材料たちを準備してくださいね");
		_animation.Add(cs3DRoomCameraController.CameraEvent.FADEIN4.ToString());

		_char.Add("5");
		_scenario.Add("では、まずはじめにチンゲンサイとほうれん草を固めに下茹でしますよ");
        _animation.Add(cs3DRoomCameraController.CameraEvent.FADEOUT4.ToString());
	
		_char.Add("5");
		_scenario.Add("それらを次にフードプロセッサーにかけて、ペースト状にしてくださいね");
		_animation.Add(cs3DRoomCameraController.CameraEvent.FADEIN4.ToString());

		_char.Add("5");
		_scenario.Add("クレソン、ししとう、ライムも同じようにペースト上にしましょう");
        _animation.Add(cs3DRoomCameraController.CameraEvent.NONE.ToString());

		_char.Add("5");
		_scenario.Add("そしてタマネギを・・・");
        _animation.Add(cs3DRoomCameraController.CameraEvent.NONE.ToString());

		_char.Add("7");
		_scenario.Add("まった！ここからは俺が！");
		_animation.Add(cs3DRoomCameraController.CameraEvent.TALK1.ToString());
    
		_char.Add("7");
		_scenario.Add("タマネギをみじん切りにし、ナベにサラダ油をひいて中火で10分くらい炒めるぞ！");
        _animation.Add(cs3DRoomCameraController.CameraEvent.NONE.ToString());
    
		_char.Add("7");
		_scenario.Add("タマネギがしなしなになってきたら、オールスパイスを10振りくらいまぜろ！");
        _animation.Add(cs3DRoomCameraController.CameraEvent.NONE.ToString());
    
		_char.Add("7");
		_scenario.Add("タマネギを炒めている間に別のフライパンで塩こしょうをふった鶏肉を全面色が変わるまで炒めるぞ！");
		_animation.Add(cs3DRoomCameraController.CameraEvent.FADEIN3.ToString());

		_char.Add("1");
		_scenario.Add("そしたら鍋に鶏肉をいれるのよね");
		_animation.Add(cs3DRoomCameraController.CameraEvent.TALK2.ToString());

		_char.Add("1");
		_scenario.Add("鍋に鶏肉をいれて弱火に。そしたらレッドペッパー、ターメリック、クミンを1つずつ入れてまぜてね♪");
        _animation.Add(cs3DRoomCameraController.CameraEvent.NONE.ToString());
	
		_char.Add("1");
		_scenario.Add("そしたら、そこにヨーグルトと豆乳をいれ、コンソメブロック５個と塩を小さじ２入れるわ");
		_animation.Add(cs3DRoomCameraController.CameraEvent.FADEIN1.ToString());

		_char.Add("6");
		_scenario.Add("グリーンペーストを鍋にイレテ、フタをシテ中火で５分間煮込ンデクダサイ。");
		_animation.Add(cs3DRoomCameraController.CameraEvent.TALK1.ToString());

		_char.Add("6");
		_scenario.Add("フタをアケテ、小麦粉をお湯に溶いてイレテ、トロミがツクマデソノママ煮続ケテクダサイ。トロミがツイタラ完成デス");
		_animation.Add(cs3DRoomCameraController.CameraEvent.TURNIN.ToString());

		_char.Add("3");
		_scenario.Add("これで完成だな！！");
		_animation.Add(cs3DRoomCameraController.CameraEvent.TALK1.ToString());

		_char.Add("0");
		_scenario.Add("ヤッター！！");
		_animation.Add(cs3DRoomCameraController.CameraEvent.TALK2.ToString());

		_char.Add("0");
		_scenario.Add("いただきま〜す！！");
		_animation.Add(cs3DRoomCameraController.CameraEvent.ZOOMIN.ToString());

		// The last two pages are empty-text camera moves: a full turn, then a pull-back.
		_char.Add("0");
		_scenario.Add("");
		_animation.Add(cs3DRoomCameraController.CameraEvent.ROTATELEFT.ToString());

		_char.Add("0");
		_scenario.Add("");
		_animation.Add(cs3DRoomCameraController.CameraEvent.ZOOMOUT.ToString());
	}
}
