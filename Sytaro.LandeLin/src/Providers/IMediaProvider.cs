/*
 * Declares media listing, blocking or async, and saving and deleting single Media items; SaveMedia
 * returns a Media rather than nothing.
 */
using Sytaro.Client.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface IMediaProvider
    {
        IEnumerable<Media> GetMedias();
        Task<IEnumerable<Media>> GetMediasAsync();

        void DeleteMedia(Media media);

        Media SaveMedia(Media media);
    }
}
