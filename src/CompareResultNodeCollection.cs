using System;
using System.Collections;

namespace QuataTro.Util.Compare
{
    /// <summary>
    /// A collection that stores <see cref="ICompareResultNode"/> objects.
    /// </summary>
    public class CompareResultNodeCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="CompareResultNodeCollection"/>.
        /// </summary>
        public CompareResultNodeCollection()
        {
        }
    
        /// <summary>
        /// Initializes a new instance of <see cref="CompareResultNodeCollection"/> based on an array of <see cref="ICompareResultNode"/>.
        /// </summary>
        /// <param name="items">An array of <see cref="ICompareResultNode"/> from which the contents are copied</param>
        public CompareResultNodeCollection(ICompareResultNode[] items)
        {
            this.AddRange(items);
        }
    
        public CompareResultNodeCollection(CompareResultNodeCollection items)
        {
            this.AddRange(items);
        }
    
        /// <summary>
        /// Adds the elements of an <see cref="ICompareResultNode"/> array to the end of the <see cref="CompareResultNodeCollection"/>.
        /// </summary>
        /// <param name="items">The array whose elements are to be added to the end of the <see cref="CompareResultNodeCollection"/>.</param>
        public virtual void AddRange(ICompareResultNode[] items)
        {
            foreach (ICompareResultNode item in items)
            {
                this.List.Add(item);
            }
        }
    
        /// <summary>
        /// Adds the contents of another <see cref="CompareResultNodeCollection"/> to the end of the collection.
        /// </summary>
        /// <param name="items">A <see cref="CompareResultNodeCollection"/> containing the objects to add to the collection</param>
        public virtual void AddRange(CompareResultNodeCollection items)
        {
            foreach (ICompareResultNode item in items)
            {
                this.List.Add(item);
            }
        }
    
        /// <summary>
        /// Adds an instance of type <see cref="ICompareResultNode"/> to the end of this <see cref="CompareResultNodeCollection"/>.
        /// </summary>
        /// <param name="value">The <see cref="ICompareResultNode"/> to be added to the end of this <see cref="CompareResultNodeCollection"/>.</param>
        public virtual int Add(ICompareResultNode value)
        {
            return this.List.Add(value);
        }
    
        /// <summary>
        /// Determines whether a specfic <see cref="ICompareResultNode"/> value is in this <see cref="CompareResultNodeCollection"/>.
        /// </summary>
        /// <param name="value">The <see cref="ICompareResultNode"/> value to locate in this <see cref="CompareResultNodeCollection"/>.</param>
        /// <returns><c>true</c> if value is found in this <see cref="CompareResultNodeCollection"/>; <c>false</c> otherwise</returns>
        public virtual bool Contains(ICompareResultNode value)
        {
            return this.List.Contains(value);
        }
    
        /// <summary>
        /// Return the zero-based index of the first occurrence of a specific value
        /// in this <see cref="CompareResultNodeCollection"/>
        /// </summary>
        /// <param name="value">The <see cref="ICompareResultNode"/> value to locate in this <see cref="CompareResultNodeCollection"/>.</param>
        /// <returns>The zero-based index of the first occurrence of the parameter, if found; -1 otherwise.</returns>
        public virtual int IndexOf(ICompareResultNode value)
        {
            return this.List.IndexOf(value);
        }
    
        /// <summary>
        /// Inserts a <see cref="ICompareResultNode"/> element into the <see cref="CompareResultNodeCollection"/> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which value should be inserted.</param>
        /// <param name="value">The <see cref="ICompareResultNode"/> to insert.</param>
        public virtual void Insert(int index, ICompareResultNode value)
        {
            this.List.Insert(index, value);
        }
    
        /// <summary>
        /// Gets or sets the <see cref="ICompareResultNode"/> at the given index in this <see cref="CompareResultNodeCollection"/>.
        /// </summary>
        public virtual ICompareResultNode this[int index]
        {
            get { return (ICompareResultNode)this.List[index]; }
            set { this.List[index] = value; }
        }
    
        /// <summary>
        /// Removes the first occurrence of a specific <see cref="ICompareResultNode"/> from this <see cref="CompareResultNodeCollection"/>.
        /// </summary>
        /// <param name="value">The <see cref="ICompareResultNode"/> value to remove from this <see cref="CompareResultNodeCollection"/>.</param>
        public virtual void Remove(ICompareResultNode value)
        {
            this.List.Remove(value);
        }
        
        /// <summary>
        /// Returns an enumerator that can iterate through the <see cref="CompareResultNodeCollection"/>.
        /// </summary>
        /// <returns>An <see cref="Enumerator"/> for this <see cref="CompareResultNodeCollection"/>.</returns>
        public new virtual Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }
        
        #region Nested enumerator class
        /// <summary>
        /// Supports simple iteration over a <see cref="CompareResultNodeCollection"/>.
        /// </summary>
        public class Enumerator : System.Collections.IEnumerator
        {
            
            /// <summary>
            /// Initializes a new instance of <see cref="Enumerator"/>.
            /// </summary>
            /// <param name="collection">The <see cref="CompareResultNodeCollection"/> to enumerate.</param>
            public Enumerator(CompareResultNodeCollection collection)
            {
                this.wrapped = ((System.Collections.CollectionBase)collection).GetEnumerator();
            }
            
            /// <summary>
            /// Gets the current element in the collection.
            /// </summary>
            public ICompareResultNode Current
            {
                get { return (ICompareResultNode)(this.wrapped.Current); }
            }
    
            object System.Collections.IEnumerator.Current
            {
                get { return (ICompareResultNode)(this.wrapped.Current); }
            }
            
            /// <summary>
            /// Advances the enumerator to the next element in the collection.
            /// </summary>
            /// <returns>
            /// <c>true</c> if the enumerator was successfully advanced to the next element; 
            /// <c>false</c> if the enumerator has passed the end of the collection.
            /// </returns>
            public bool MoveNext()
            {
                return this.wrapped.MoveNext();
            }
    
            /// <summary>
            /// Sets the enumerator to its initial position, before the first element in the collection.
            /// </summary>
            public void Reset()
            {
                this.wrapped.Reset();
            }
            
            private System.Collections.IEnumerator wrapped;
        }
        #endregion
    }

}
