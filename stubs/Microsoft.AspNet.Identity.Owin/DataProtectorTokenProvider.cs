// Stand-in for ASP.NET Identity's DataProtectorTokenProvider (Microsoft.AspNet.Identity.Owin is not
// served): a token is the protected form of its creation time, the user id, the purpose and the
// user's security stamp. It holds for TokenLifespan and only while the stamp is unchanged, so a
// password set with it ends it.
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Owin.Security.DataProtection;

namespace Microsoft.AspNet.Identity.Owin
{
    public class DataProtectorTokenProvider<TUser, TKey> : IUserTokenProvider<TUser, TKey>
        where TUser : class, IUser<TKey>
        where TKey : IEquatable<TKey>
    {
        public DataProtectorTokenProvider(IDataProtector protector)
        {
            Protector = protector ?? throw new ArgumentNullException(nameof(protector));
            TokenLifespan = TimeSpan.FromDays(1);
        }

        public IDataProtector Protector { get; private set; }

        public TimeSpan TokenLifespan { get; set; }

        public async Task<string> GenerateAsync(string purpose, UserManager<TUser, TKey> manager, TUser user)
        {
            var stamp = await manager.GetSecurityStampAsync(user.Id);
            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
                {
                    writer.Write(DateTimeOffset.UtcNow.UtcTicks);
                    writer.Write(UserIdText(user));
                    writer.Write(purpose ?? string.Empty);
                    writer.Write(stamp ?? string.Empty);
                }
                return Convert.ToBase64String(Protector.Protect(stream.ToArray()));
            }
        }

        public async Task<bool> ValidateAsync(string purpose, string token, UserManager<TUser, TKey> manager, TUser user)
        {
            try
            {
                var data = Protector.Unprotect(Convert.FromBase64String(token));
                using (var reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8))
                {
                    var created = new DateTimeOffset(reader.ReadInt64(), TimeSpan.Zero);
                    if (created + TokenLifespan < DateTimeOffset.UtcNow)
                    {
                        return false;
                    }
                    if (reader.ReadString() != UserIdText(user) || reader.ReadString() != (purpose ?? string.Empty))
                    {
                        return false;
                    }
                    var stamp = reader.ReadString();
                    return stamp == ((await manager.GetSecurityStampAsync(user.Id)) ?? string.Empty);
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is CryptographicException || ex is EndOfStreamException || ex is ArgumentException)
            {
                return false;
            }
        }

        private static string UserIdText(TUser user)
        {
            return Convert.ToString(user.Id, CultureInfo.InvariantCulture);
        }
    }
}
