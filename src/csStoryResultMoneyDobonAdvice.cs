using UnityEngine;

public class csStoryResultMoneyDobonAdvice : csStoryResultMoneyAdviceBase {

	#region -- enum & event -----------------------------------

    // none.

    #endregion
	
	
    #region -- member variable define -------------------------

	// 보통은 우리가 정해준층으로만 오기 때문에 이 Advice Screen을 뿌려줄일이 없겠지만.. 뿌리지 않도록 module되어있건 말건,
	// 일단 만들어줌. UI 부분은 csStoryResultMoneyAdviceBase에서 처리되기 때문에 이곳은 비워둠.

    #endregion
}
