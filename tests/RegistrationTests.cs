/*
 * Checks that each refused code makes Global.EvaluateRegistrationCode return false.
 * RegistrationChanged reports false once for a non-empty code and is not raised at all for the
 * empty one.
 */
using System.Collections.Generic;
using FENLEVIA.Global;
using Xunit;

namespace PhotoDeduplicator.Tests
{
    public class RegistrationTests
    {
        [Theory]
        [InlineData("")]
        [InlineData("3C-5E-7G")]
        [InlineData("3D-5E-7G-4D")]
        public void RefusedCodesEvaluateFalseAndRaiseRegistrationChangedFalse(string code)
        {
            List<bool> raised = new List<bool>();
            Global.RegistrationChangedHandler handler = isRegistered => raised.Add(isRegistered);
            Global.RegistrationChanged += handler;
            try
            {
                Global.RegistrationCode = code;
                // Events raised by the assignment itself are dropped, so only the ones raised by
                // the evaluation are counted.
                raised.Clear();
                Assert.False(Global.EvaluateRegistrationCode());
                Assert.Equal(code == "" ? new bool[0] : new[] { false }, raised);
            }
            finally
            {
                Global.RegistrationChanged -= handler;
            }
        }
    }
}
