/*
 * Each setter raises a change event both for itself and for the image properties worked out from
 * it, so bound icons refresh together. LocalImageSource depends only on InProgress, while
 * DownloadImageSource depends on both InProgress and IsLocal. IsSelected and Percentage notify
 * only themselves. Id, Name, URL, LanguageId and IsInCurrentLanguage raise no events, so they need
 * to be set before the row is bound.
 */
using Messenger.Core;

namespace Messenger.Models
{
    /// <summary>
    /// One row of a message list with its download state; the two image sources follow IsLocal
    /// and InProgress.
    /// </summary>
    public class ProgressModel : BaseViewModel
    {
        bool _IsSelected, _InProgress, _IsLocal;
        string _Percentage;

        /// <summary>
        /// These plain properties raise no change events, so setting them after binding does not
        /// update the view.
        /// </summary>
        public string Id { get; set; }
        public string Name { get; set; }
        public string URL { get; set; }
        public string LanguageId { get; set; }
        public bool IsInCurrentLanguage { get; set; }

        public bool IsLocal
        {
            get { return _IsLocal; }
            set
            {
                _IsLocal = value;
                NotifyPropertyChanged("IsLocal");
                NotifyPropertyChanged("DownloadImageSource");
            }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

        public bool InProgress
        {
            get { return _InProgress; }
            set
            {
                _InProgress = value;
                NotifyPropertyChanged("InProgress");
                NotifyPropertyChanged("LocalImageSource");
                NotifyPropertyChanged("DownloadImageSource");
            }
        }

        public string Percentage
        {
            get { return _Percentage; }
            set
            {
                _Percentage = value;
                NotifyPropertyChanged("Percentage");
            }
        }

        public string LocalImageSource
        {
            // The cancel icon shows during a download and the delete icon otherwise.
            get { return InProgress ? "cancel.png" : "delete.png"; }
        }

        public string DownloadImageSource
        {
            // InProgress comes before IsLocal: a row that is local and also downloading shows
            // cancel.png, and only an idle local row shows downloaded.png.
            get { return InProgress ? "cancel.png" : IsLocal ? "downloaded.png" : "download.png"; }
        }
    }
}
