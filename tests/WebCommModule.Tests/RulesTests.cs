/*
 * These tests check ResultClass's codes and strings, and that DecodeReturnPack returns false for
 * text that is not a pack or whose Data cannot be decrypted; they need no server.
 */
using UnityJsonInterface;
using WebCommu;
using Xunit;


namespace WebCommModule.Tests
{
	public class RulesTests
	{
		[Fact]
		public void ResultVerifyCodesGiveTheResultBack()
		{
			ResultClass lResult = new ResultClass();
			lResult.Create(ResultClass.Result_SUCCESS, null);
			Assert.Equal(ResultClass.Result_SUCCESS, lResult.GetResult());
			Assert.Equal("SUCCESS", lResult.RStr);

			lResult.Create(ResultClass.Result_UserNotRegist, null);
			Assert.Equal(ResultClass.Result_UserNotRegist, lResult.GetResult());
			Assert.Equal("FAILED", lResult.RStr);

			// A ResultClass on which Create was never called answers DevIDNotMatch.
			Assert.Equal(ResultClass.Result_DevIDNotMatch, new ResultClass().GetResult());
		}

		[Fact]
		public void DecodeReturnPackRefusesWhatIsNoPack()
		{
			ResultClass lOut = null;
			WebCallClass lHelper = new WebCallClass();
			JsonInterface lJson = new JsonInterface();
			Assert.False(lHelper.DecodeReturnPack(ref lOut, "not a pack", lJson));
			// "00FF" is valid hex but only two bytes, too short for an AES block, so decryption
			// fails.
			Assert.False(lHelper.DecodeReturnPack(ref lOut, "{\"Action\":1,\"Time\":5,\"Data\":\"00FF\"}", lJson));
		}
	}
}
