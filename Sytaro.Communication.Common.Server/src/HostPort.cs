/*
 * Stores a host and port, formats them as a tcp URI, and uses that URI string as the identity for
 * equality and hashing.
 */
namespace Sytaro.Communication.Common.Server
{
    public class HostPort
    {
        public string Host { get; set; }
        public int Port { get; set; }        

        public string getURI()
        {
            return "tcp://" + Host + ":" + Port;
        }

        /// <summary>
        /// Equal only when both URI strings match exactly, so host case matters; null or other
        /// types give false.
        /// </summary>
        public override bool Equals(object obj)
        {            
            var hp = obj as HostPort;
            if(hp != null)
            {
                return getURI() == hp.getURI();
            }
            return false;
        }

        public override int GetHashCode()
        {
            return getURI().GetHashCode();
        }
    }
}
