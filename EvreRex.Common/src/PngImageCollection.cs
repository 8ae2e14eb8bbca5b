using System;
using System.Collections;
using System.ComponentModel;

namespace EvreRex.Common {
  /// <summary>
  /// A class that holds an collection of PngImage files. Useful because PngImageList must
  /// hold a PngImageCollection.
  /// </summary>
  public class PngImageCollection : System.Collections.CollectionBase, INotifyPropertyChanged, IDisposable {
    /// <summary>
    /// Aggregated handler for collection-level and per-image change events.
    /// </summary>
    private PropertyChangedEventHandler m_Handler;
    private bool m_bDisposed;

    public PngImageCollection() {
      this.m_bDisposed = false;
    }

    /// <summary>
    /// Required so that member class are automatically notified when a property changed is
    /// fired. Propogates the change through.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged {
      add {
        this.m_Handler += value;
      }
      remove {
        this.m_Handler -= value;
      }
    }

    /// <summary>
    /// Fires when a property has changed
    /// </summary>
    /// <param name="e">Property changed arguments</param>
    protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
      if (m_Handler != null) {
        this.m_Handler(this, e);
      }
    }

    /// <summary>
    /// Adds a new element to the list
    /// </summary>
    /// <param name="value">The PngImage object to add</param>
    /// <returns></returns>
    public int Add(PngImage value) {
      // Inserted images are hooked in OnInsertComplete.
      return List.Add(value);
    }

    /// <summary>
    /// Gets the zero-based position of a specific PngImage object in the collection
    /// </summary>
    /// <param name="value">The PngImage object to find</param>
    /// <returns></returns>
    public int IndexOf(PngImage value) {
      return List.IndexOf(value);
    }

    /// <summary>
    /// Inserts a PngImage object at a specific position within the collection
    /// </summary>
    /// <param name="index">The zero-based position to insert the object</param>
    /// <param name="value">The PngImage object to be inserted</param>
    public void Insert(int index, PngImage value) {
      List.Insert(index, value);
    }

    /// <summary>
    /// Determines whether an PngImage object is in the collection
    /// </summary>
    /// <param name="value">The PngImage object to search for</param>
    /// <returns>Returns true if the PngImage object is found in the collection</returns>
    public bool Contains(PngImage value) {
      return List.Contains(value);
    }

    /// <summary>
    /// A PngImage object stored in the collection
    /// </summary>
    /// <param name="index">The zero-based position of the PngImage object</param>
    /// <returns></returns>
    public PngImage this[int index] {
      get {
        // Out-of-range indexes throw ArgumentOutOfRangeException without a parameter name.
        if (index >= 0 && index < Count) {
          return (PngImage)List[index];
        }
        throw new ArgumentOutOfRangeException();
      }
      set {
        if (index >= 0 && index < Count) {
          List[index] = value;
        } else {
          throw new ArgumentOutOfRangeException();
        }
      }
    }

    /// <summary>
    /// Runs before a clear operation: the collection owns its images, so each is unhooked and
    /// disposed while the list still holds it
    /// </summary>
    protected override void OnClear() {
      base.OnClear();
      foreach (object obj in List) {
        PngImage item = obj as PngImage;
        if (item != null) {
          item.PropertyChanged -= new PropertyChangedEventHandler(OnImageChanged);
          item.Dispose();
          item = null;
        }
      }
    }

    /// <summary>
    /// Runs after a clear operation, fires a property changed so that the outside world knows the
    /// list is empty
    /// </summary>
    protected override void OnClearComplete() {
      {
        // Raised on every Clear call, even when the collection was already empty.
        OnPropertyChanged(new PropertyChangedEventArgs("PropChangedCollection.Empty"));
      }
    }

    /// <summary>
    /// Upon an inert, a property changed event is fired so that the outside world knows
    /// a new item has been inserted
    /// </summary>
    /// <param name="index">The index of the collection that the object has been inserted into</param>
    /// <param name="value">The image being inserted, if it is a PngImage</param>
    protected override void OnInsertComplete(int index, object value) {
      // Only PngImage items are hooked and announced; other objects inserted through IList raise
      // nothing.
      PngImage item = value as PngImage;
      if (item != null) {
        item.PropertyChanged += new PropertyChangedEventHandler(OnImageChanged);
        OnPropertyChanged(new PropertyChangedEventArgs("PropChangedCollection.Insert"));
      }
      base.OnInsertComplete(index, value);
    }

    /// <summary>
    /// Upon a remove operation, a property changed event is fired so that the outside world is informed
    /// of the removal
    /// </summary>
    /// <param name="index">The index of the object in the collection that is being removed</param>
    /// <param name="value">The image being removed, if it is a PngImage</param>
    protected override void OnRemoveComplete(int index, object value) {
      PngImage item = value as PngImage;
      if (item != null) {
        item.PropertyChanged -= new PropertyChangedEventHandler(OnImageChanged);
        // The collection owns its images. Removing one disposes it, so a caller must not reuse a
        // removed image.
        item.Dispose();
        item = null;
        OnPropertyChanged(new PropertyChangedEventArgs("PropChangedCollection.Remove"));
      }
      base.OnRemoveComplete(index, value);
    }

    /// <summary>
    /// Upon a replace through the indexer, the old image is unhooked and disposed as on a remove,
    /// the new one is hooked as on an insert, and a property changed event is fired
    /// </summary>
    /// <param name="index">The index of the object in the collection that is being replaced</param>
    /// <param name="oldValue">The image being replaced, if it is a PngImage</param>
    /// <param name="newValue">The image put in its place, if it is a PngImage</param>
    protected override void OnSetComplete(int index, object oldValue, object newValue) {
      PngImage oldItem = oldValue as PngImage;
      if (oldItem != null && !object.ReferenceEquals(oldItem, newValue)) {
        oldItem.PropertyChanged -= new PropertyChangedEventHandler(OnImageChanged);
        oldItem.Dispose();
      }
      PngImage item = newValue as PngImage;
      if (item != null && !object.ReferenceEquals(oldItem, item)) {
        item.PropertyChanged += new PropertyChangedEventHandler(OnImageChanged);
      }
      OnPropertyChanged(new PropertyChangedEventArgs("PropChangedCollection.Set"));
      base.OnSetComplete(index, oldValue, newValue);
    }

    /// <summary>
    /// Handles the IDisposable interface. Performs cleanup code in Dispose(bool) off the finaliser
    /// thread (for deterministic finalisation)
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Disposes of any internal resources, and then finally calls the base Dispose method so the associated
    /// parent object can be cleaned up as well
    /// </summary>
    /// <param name="bDisposing">Indicates whether the IDisposable.Dispose() method was called. If false,
    /// the method was called by the runtime from inside the finalizer and you should not reference other
    /// objects. Only unmanaged resources can be disposed explicitly.</param>
    protected virtual void Dispose(bool bDisposing) {
      // Items are disposed but stay in the list and stay hooked to OnImageChanged.
      if (this.m_bDisposed == false) {
        if (bDisposing) {
          // If disposing equals true, dispose of all managed and unmanaged resources.
          foreach (IDisposable item in this) {
            item.Dispose();
          }
        }
        this.m_bDisposed = true;
      }
    }

    /// <summary>
    /// Finaliser (invoked from the finalizer thread) Called by garbage collector. Protects against a
    /// non disposed instance of the collection, then calls Dispose(bool) virtual method in order to
    /// reclaim unmanaged objects
    /// </summary>
    ~PngImageCollection() {
      // The finalizer passes false, so the items are not touched from the finalizer thread.
      Dispose(false);
    }

    private void OnImageChanged(object sender, PropertyChangedEventArgs e) {
      // Item events are renamed and re-sent with the collection as sender. For example,
      // UseColorKey becomes "PropChangedCollection.Image.UseColorKey".
      OnPropertyChanged(new PropertyChangedEventArgs("PropChangedCollection.Image." + e.PropertyName));
    }
  }
}
