/*
 * Sample component that builds its own Incentive when it starts. When the list request finishes,
 * it judges spot 1 and logs the chosen entry's id with the result, followed by a dump of every
 * entry and its stored counters.
 */
using UnityEngine;
using JALNEDOR;

public class IncentiveSample : IncentiveController
{
	JALNEDOR.Incentive _incentive;

	void Start ()
	{
		// 端末のローカル日付で全て判断
		_incentive = new JALNEDOR.Incentive (IncentiveCallback);
	}

	void IncentiveCallback(IncentiveJson incentiveJson)
	{
		if(incentiveJson == null)
		{
			Debug.Log("incentiveJson == null");
		}
		else if(incentiveJson.incentiveList == null)
		{
			Debug.Log("incentiveJson.incentiveList == null");
		}
		else if(incentiveJson.incentiveList.Count == 0)
		{
			Debug.Log("incentiveJson.incentiveList.Count == null");
		}

		IncentiveDto dto;
		string msg = _incentive.Judge(1, out dto).ToString();

		if(dto == null)
		{
			msg = "incentiveDto : null";
		}
		else
		{
			msg = dto.id + " : " + msg;
		}

		var all = _incentive.ToStringAll();
		Debug.Log(msg + all);
	}

	public void ShowDilog()
	{
		
	}

	// [Yes]をクリック
	public void Yes()
	{
		Last();
	}
}
