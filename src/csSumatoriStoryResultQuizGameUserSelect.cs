/*
 * Tracks the player's answer for each question and mirrors each one in PlayerPrefs so an
 * interrupted quiz can resume. The string NONE marks an unanswered question; any other value,
 * including the empty string stored on a time-up, counts as answered. The constructor loads the
 * saved value for every question, defaulting to NONE, and writes it back through AddSelected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>ユーザ回答管理</summary>
/// <remarks>Description</remarks>
public class csSumatoriStoryResultQuizGameUserSelect
{
	#region inner fields
    const string kSelectedSaveKey = "QuizSelect";
    Dictionary<csSumatoriQuizInfo.Question, string> selectedItems;
	#endregion inner fields

	#region public method

    public csSumatoriStoryResultQuizGameUserSelect(List<csSumatoriQuizInfo.Question> questions)
    {
        foreach(var item in questions)
        {
            var val = PlayerPrefs.GetString(GetSaveKey(item), "NONE");
            AddSelected(item, val);
        }
    }

    public csSumatoriQuizInfo.Question CurrentQuestion()
    {
        // Questions are ordered by questionId with string comparison, so "10" sorts before "2".
        // The first one whose saved value is NONE is current, and null means none is left. The
        // check reads PlayerPrefs, which AddSelected keeps in step with the dictionary.
        var keys = new List<csSumatoriQuizInfo.Question>(selectedItems.Keys);
        keys.Sort((csSumatoriQuizInfo.Question a, csSumatoriQuizInfo.Question b) => {
            return string.Compare(a.questionId, b.questionId);
        });
        foreach(var item in keys)
        {
            var val = PlayerPrefs.GetString(GetSaveKey(item), "NONE");
            if (val.Equals("NONE"))
            {
                return item;
            }
        }
        return null;
    }

    /* 回答数を返す */
    public int FinishQuestionCount()
    {
        var val = 0;
        foreach(var item in selectedItems.Keys)
        {
            if (selectedItems.ContainsKey(item) && !selectedItems[item].Equals("NONE"))
            {
                val += 1;
            }
        }
        return val;
    }

    /* 問題が全てきまっているなら true */
    public bool IsFinishAll()
    {
        foreach(var item in selectedItems.Keys)
        {
            if (selectedItems.ContainsKey(item) && selectedItems[item].Equals("NONE")) return false;
        }
        return true;
    }

    public void AddSelected(csSumatoriQuizInfo.Question key, string value)
    {
        if (selectedItems == null)
        {
            selectedItems = new Dictionary<csSumatoriQuizInfo.Question, string>();
        }
        selectedItems[key] = value;
        PlayerPrefs.SetString(GetSaveKey(key), value);
    }

    public static string GetSaveKey(csSumatoriQuizInfo.Question question)
    {
        // For example, questionId q01 gives the key QuizSelectq01.
        return kSelectedSaveKey + question.questionId;
    }

    /* 全問回答しているとき、再開用にセーブしているデータを消去する */
    public void RemoveContinueKeys()
    {
        foreach(var item in selectedItems.Keys)
        {
            PlayerPrefs.DeleteKey(GetSaveKey(item));
        }
    }

    public string ToJson()
    {
        string js = string.Empty;
        js += "{";
        int index = 0;
        // Each value is written unquoted after its questionId, e.g. answers 2 and 3 give
        // {"q1":2,"q2":3}; no comma follows the last key.
        foreach(var item in selectedItems.Keys)
        {
            string value = selectedItems[item];
            js += "\"" + item.questionId + "\":" + value;
            if (index + 1 != selectedItems.Keys.Count)
            {
                js += ",";
            }
            index++;
        }
        js += "}";
        return js;
    }
    #endregion public method

}
