using System.Collections.Generic;
using System.Linq;
using Sytaro.Security.Identity;
using Xunit;

namespace Security.Tests
{
    [Collection("PasswordPolicy")]
    public class PasswordPolicyTests
    {
        private static IList<string> Errors(string password, OperatorUser user = null)
        {
            var validator = new SytaroPasswordValidator();
            var result = user == null
                ? validator.ValidateAsync(password).Result
                : validator.ValidateWithUserContextAsync(password, user).Result;
            return result.Succeeded ? new List<string>() : result.Errors.ToList();
        }

        [Fact]
        public void DefaultPolicyWantsEightCharactersOfEveryClass()
        {
            Assert.Empty(Errors("Abcdef1!"));
            Assert.Equal(new[]
            {
                "Password must be at least 8 characters",
                "Password must contain at least one uppercase letter",
                "Password must contain at least one digit",
                "Password must contain at least one special character",
            }, Errors("abc"));
            Assert.Equal(new[] { "Password is required" }, Errors(""));
        }

        [Fact]
        public void ConfiguredPolicyRejectsFewUniqueCharactersBannedCharactersAndBannedWords()
        {
            PasswordPolicyConfiguration.CurrentSettings = new PasswordPolicySettings
            {
                MinimumLength = 4,
                MaximumLength = 20,
                MinimumUniqueCharacters = 5,
                BannedCharacters = "<>",
                PasswordBannedWordsList = new List<string> { "Sytaro", " " },
            };
            try
            {
                Assert.Empty(Errors("a1b2c3"));
                Assert.Equal(new[] { "Password must contain at least 5 unique characters" }, Errors("aaaa1111"));
                Assert.Equal(new[] { "Password contains banned characters: <, >" }, Errors("ab<cd>e"));
                Assert.Equal(new[] { "Password contains banned words or patterns" }, Errors("mySYTAROpass"));
                Assert.Equal(new[] { "Password cannot exceed 20 characters" }, Errors("abcdefghijklmnopqrstu"));
            }
            finally
            {
                PasswordPolicyConfiguration.CurrentSettings = null;
            }
        }

        [Fact]
        public void PasswordMayNotHoldTheOperatorsUserNameOrNamesOfThreeLettersOrMore()
        {
            var user = new OperatorUser { UserName = "jdoe", FirstName = "Al", LastName = "Smith" };

            Assert.Empty(Errors("Xy7!Albert", user));
            Assert.Equal(new[] { "Password cannot contain your username" }, Errors("Xy7!JDoe99", user));
            Assert.Equal(new[] { "Password cannot contain your last name" }, Errors("Xy7!smithy", user));
            Assert.NotEmpty(Errors("short", user));
        }
    }
}
