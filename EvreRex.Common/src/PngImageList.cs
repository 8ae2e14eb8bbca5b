/*
 * Holds a PngImageCollection and forwards its change notifications to this component's own
 * PropertyChanged subscribers. The constructor creates the collection and subscribes to it, the
 * Images setter moves that subscription to a new collection, and Dispose unsubscribes and disposes
 * the collection, which in turn disposes its images.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace EvreRex.Common {
  public class PngImageList : Component, INotifyPropertyChanged {
    private PropertyChangedEventHandler m_Handler;
    private PngImageCollection p_oImages;
    private bool m_bDisposed;

    public PngImageList() {
      this.p_oImages = new PngImageCollection();
      this.p_oImages.PropertyChanged += new PropertyChangedEventHandler(this.OnCollectionChanged);
      this.m_bDisposed = false;
    }

    public event PropertyChangedEventHandler PropertyChanged {
      add {
        this.m_Handler += value;
      }
      remove {
        this.m_Handler -= value;
      }
    }

    protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
      if (this.m_Handler != null) {
        this.m_Handler(this, e);
      }
    }

    public PngImageCollection Images {
      get {
        return this.p_oImages;
      }
      set {
        if (this.p_oImages != null) {
          // The previous collection is only unhooked here, not disposed.
          this.p_oImages.PropertyChanged -= new PropertyChangedEventHandler(this.OnCollectionChanged);
        }
        this.p_oImages = value;
        this.p_oImages.PropertyChanged += new PropertyChangedEventHandler(this.OnCollectionChanged);
      }
    }

    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
      if (disposing) {
        if (this.p_oImages != null) {
          p_oImages.PropertyChanged -= new PropertyChangedEventHandler(this.OnCollectionChanged);
          // The collection's Dispose disposes every image it still holds.
          p_oImages.Dispose();
          p_oImages = null;
        }
      }
    }

    private void OnCollectionChanged(object sender, PropertyChangedEventArgs e) {
      if (this.m_Handler != null) {
        // The sender is passed through unchanged, so listeners see the collection as sender, with
        // names such as "PropChangedCollection.Insert".
        this.m_Handler(sender, e);
      }
    }
  }
}
