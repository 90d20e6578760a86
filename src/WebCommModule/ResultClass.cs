using System;
using UnityEngine;
using UnityEngine.Events;


namespace WebCommu
{
	/// <summary>
	/// Result codes and the R1/R2 pair that carries a code. Several constants share values (-1, 0,
	/// -2), so a code only has meaning together with the request that produced it.
	/// </summary>
	[Serializable]
	public class ResultClass
	{
		// 操作成功   >0 值 
		public const int Result_SUCCESS                  =  1 ;
		// 操作失败
		public const int Result_Failed                   = -1;
		// 输入解码 错误
		public const int Result_InDataDecodeError        = -2;
		// 网站用户 未找到
		public const int Result_UserNotExist             = -1;
		// 密码错误
		public const int Result_WrongPass                = 0;
		// 登录用户账号不存在，且该手机号码 尚未拥有的任何产品，拒绝
		public const int Result_SigninNotExist           = -1;
		// 登录用户账号存在，但密码不匹配
		public const int Result_SigninPassWrong          = 0;
		// 注册账户存在，可能是由产品激活创建的临时账户。
		//     如果密码为空，则允许创建正常的系统用户。
		//     如果密码正常，报错，提示账号已存在，请用登录功能
		public const int Result_SignupNicknameUsed       = -2;
		// 不允许创建同名账户
		public const int Result_SignupAlreadyExist       = 0;
		// PID not match
		public const int Result_PIDNotMatch              = -9;

		// input phone number, not registered
		public const int Result_UserNotRegist              = -10;
		// 已经取过学习码
		public const int Result_TooOftenSend             = 0;
		// 不历史用户
		public const int Result_ReactiveUser             = -1;

		// result data invalid
		public const int Result_DevIDNotMatch     = -3;

		// activate code error
		public const int Result_CodeNotCorrect    = -1;
		// activate reached
		public const int Result_LimitReached      = 0;

		// web communication error
		public const int Result_CONNECTION_ERROR    = -4;

		// User Cancelled Operation
		public const int Result_CANCELLED        = -5;



		// verify codes
		public int R1;
		public int R2;

		public string RStr;

		/// <summary>
		/// R1 is drawn from 10 to 9998, and R2 = R1 * (17 + 3*result) + 211. For example, result 1
		/// with R1 100 gives R2 2211.
		/// </summary>
		public void Create(int result,string str)
		{
			this.R1 = UnityEngine.Random.Range(10,9999);
			int r = 17 + result*3;

			this.R2 = R1 * r + 211;
			if (string.IsNullOrEmpty(str))
			{
				// Zero counts as failure here.
				if (result > 0)
				{
					this.RStr = "SUCCESS";
				}
				else 
				{
					this.RStr = "FAILED";
				}
			}
			else
			{
				this.RStr = str;
			}
		}

		public int GetResult()
		{
			// A zero R1, as on a pack where R1 was never filled, yields Result_DevIDNotMatch
			// instead of dividing by zero.
			if (R1 == 0)
			{
				return Result_DevIDNotMatch;
			}
			// Integer division that is exact for any pair built by Create. For R2 2211 and R1 100:
			// (2000/100 - 17)/3 = 1.
			int r = (((R2 - 211)/R1) - 17 ) /3;
			return r;
		}
	}
}
