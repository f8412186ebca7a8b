using System;
using System.Collections;

namespace QuataTro.Util
{
	/// <summary>
	/// Class imlpementing a Simple Genetic Algorithm.
	/// </summary>
	/// <remarks>
	/// The fitness function in this implementation is imposed upon 
	/// the user: the GA has to be derived from this class and the 
	/// fitness function implemented in a virtual override function.
	/// The generated higher-level populations are also exported via
	/// a virtual overidable function.
	/// </remarks>
	/// <example>
	/// <code>
	///     public class SimpleTestGA : SimpleGeneticAlgorithm
	///     {
	///        public SimpleTestGA()
	///       {
	///            m_ChromosomeSize = 4;
	///          m_MaxPopulation = 300;
	///         m_ChildrenCount = 64;
	///        m_MutationRate = 0.2f;
	///       m_CrossoverRate = 0.2f;
	///      m_TournamentRate = 0.1f;
	/// 	   }
	/// 
	///        public override void GenerateInitialPopulation()
	///       {
	///            base.GenerateInitialPopulation();
	///       }
	/// 
	///      public override void ProduceOneGeneration()
	///       {
	///            base.ProduceOneGeneration();
	///           DisplayPopulation();
	///           Console.Write(Max);
	///          Console.Write(" ");
	///         Console.Write(Median);
	///        Console.Write(" ");
	///       Console.WriteLine(Mean);
	///      }
	/// 
	///     public override float FitnessFunction(int nIndividual)
	///        {
	///      int fitness = m_Population[nIndividual * m_ChromosomeSize] + 100 * m_Population[nIndividual*m_ChromosomeSize + 1] + 10000 * m_Population[nIndividual*m_ChromosomeSize + 3];
	/// 		    return (float)fitness;
	///     }
	/// 
	///      public void DisplayPopulation()
	///        {
	///            int nSortedIndividual;
	/// 		    for(int nIndividual = 0; nIndividual < MaxPopulation; ++nIndividual)
	/// 		    {
	///                nSortedIndividual = SortedIndex[nIndividual];
	///                for(int nDim = 0; nDim < m_ChromosomeSize; ++nDim)
	/// 			    {
	/// 				    Console.Write(Population[nSortedIndividual*m_ChromosomeSize + nDim]);
	/// 				    Console.Write(" ");
	/// 			    }
	/// 			    Console.WriteLine(SortedFitness[nIndividual]);
	///            }
	/// 		    Console.WriteLine("---------------");
	/// 	    }
	/// 
	/// 
	///    }
	///     
	///    public class TestAlgorithm
	///   {
	///         public static int Main(string[] args)
	///       {
	/// 		    SimpleTestGA ga = new SimpleTestGA();
	/// 		    ga.GenerateInitialPopulation();
	/// 		    for(int i = 0; i < 100; ++i)
	/// 		    {
	/// 			    ga.ProduceOneGeneration();
	/// 		    }
	/// 		    return 0;
	///	    }
	///    }
	/// </code>
	/// </example>
	public class SimpleGeneticAlgorithm : IComparer
	{
		/// <summary>
		/// Static, so every instance draws from the same random sequence.
		/// </summary>
		protected static Random	m_Random = new Random();
        
        protected int m_ChromosomeSize = 8;
		protected int m_MaxPopulation = 128;
		protected int m_ChildrenCount = 64;

		protected byte[] m_Population = null;

		protected float[] m_Fitness = null;
		protected float[] m_SortedFitness = null;

		protected int[] m_SortedIndex = null;

		protected int[] m_SelectionTable = null;
		protected int m_SelectionTableSize = 8192;

		protected float m_MutationRate = 0.1f;
		protected float m_CrossoverRate = 0.3f;
		protected float m_TournamentRate = 0.05f;
		
		protected float m_Max = 0.0f;
		protected float m_Median = 0.0f;
		protected float m_Mean = 0.0f;

		protected int m_Generation = 0;

		/// <summary>
		/// Entry k of the left masks keeps the low k+1 bits, and entry k of the right masks keeps
		/// the rest of the byte.
		/// </summary>
		protected int[] m_XoverMasksLeft = new int[]{1,3,7,15,31,63,127,255};
		protected int[] m_XoverMasksRight = new int[]{254,252,248,240,224,192,128,0};


		public SimpleGeneticAlgorithm()
		{
		}


		/// <summary>
		/// Generates random initial population.
		/// </summary>
		public virtual void GenerateInitialPopulation()
		{
			// The buffer holds MaxPopulation individuals and then ChildrenCount scratch slots,
			// each ChromosomeSize contiguous bytes; with the defaults that is 8*(128+64) = 1536
			// bytes, and individual i starts at byte i*ChromosomeSize.
			m_Population = new byte[m_ChromosomeSize*(m_MaxPopulation+m_ChildrenCount)];
			m_Random.NextBytes(m_Population);

			m_SortedFitness = new float[m_MaxPopulation];
			m_SortedIndex = new int[m_MaxPopulation];
			m_Fitness = new float[m_MaxPopulation];

            for(int nIndividual = 0; nIndividual < m_MaxPopulation; ++nIndividual)
			{
				m_SortedFitness[nIndividual] = 0;
				m_SortedIndex[nIndividual] = nIndividual;
				m_Fitness[nIndividual] = 0;
			}

            int nSelectionEntryIndex = 0;
			// This overwrites any SelectionTableSize set beforehand; for 128 individuals the table
			// gets 128*(1+64) = 8320 slots.
			m_SelectionTableSize = m_MaxPopulation*(1+m_MaxPopulation/2);
			m_SelectionTable = new int[m_SelectionTableSize];

			for(int nPopulationRank = 0; nPopulationRank < m_MaxPopulation; ++nPopulationRank)
			{
				// Each rank asks for ceil(size*SelectionFunction) slots, so with the default
				// function rank 0 asks for 65 and rank 1 for 130.
				for(int nRankEntry = 0; nRankEntry < m_SelectionTableSize*SelectionFunction(nPopulationRank,m_MaxPopulation,m_SelectionTableSize); ++nRankEntry)
				{
					// Writing stops once the table is full, so with the default function ranks 0
					// to 15 take all 8320 slots and later ranks are never picked; if an override
					// asks for fewer slots in total, the unfilled tail stays 0 and picks rank 0.
					if(nSelectionEntryIndex < m_SelectionTableSize)
					{
						m_SelectionTable[nSelectionEntryIndex++] = nPopulationRank;
					}
				}
			}


			GenerateInitialData();

			m_Max = 0.0f;
			m_Mean = 0.0f;
			m_Median = 0.0f;
			m_Generation = 0;
		}


		/// <summary>
		/// Generates new childrens, merges them with the old population and performs selection.
		/// </summary>
		public virtual void ProduceOneGeneration()
		{
			for(int nBreed = 0; nBreed < m_ChildrenCount; ++nBreed)
			{
				// A random slot gives a rank, and SortedIndex turns that rank into an individual
				// index; before the first CalculateFitness the mapping is the identity.
				int nMomIndex = m_SortedIndex[m_SelectionTable[m_Random.Next(m_SelectionTableSize)]];
				int nDadIndex =	m_SortedIndex[m_SelectionTable[m_Random.Next(m_SelectionTableSize)]];
                int nChild = m_MaxPopulation + nBreed;
				Progenate(nMomIndex,nDadIndex,nChild);
			}

			for(int nBreed = 0; nBreed < m_ChildrenCount; ++nBreed)
			{
                // Children are bred into the scratch slots first so no parent is overwritten while
                // breeding; only then does each child replace one of the last ChildrenCount ranks,
                // the lowest fitness. ChildrenCount must not exceed MaxPopulation.
                Array.Copy(m_Population,m_ChromosomeSize*(nBreed+m_MaxPopulation),
							  m_Population,m_SortedIndex[m_MaxPopulation-m_ChildrenCount+nBreed]*m_ChromosomeSize,
							  m_ChromosomeSize);
			}

			// Must follow the replacement so SortedIndex and the statistics describe the new
			// population.
			CalculateFitness();

			++m_Generation;
		}



		/// <summary>
		/// Calculates fitness functions and stores min, max and mean. 
		/// </summary>
		public virtual void CalculateFitness()
		{
			m_Mean = 0.0f;
			for(int nIndividual = 0; nIndividual < m_MaxPopulation; ++nIndividual)
			{
				m_Fitness[nIndividual] = FitnessFunction(nIndividual);
				m_SortedFitness[nIndividual] = m_Fitness[nIndividual];
				m_SortedIndex[nIndividual] = nIndividual;
				m_Mean += m_Fitness[nIndividual];
			}
			// This class is the comparer, so the order is descending and index 0 holds the highest
			// fitness; SortedIndex is moved along with the keys.
			Array.Sort(m_SortedFitness,m_SortedIndex,this);
			m_Mean /= m_MaxPopulation;
			m_Max = m_SortedFitness[0];
			// The median is read at index MaxPopulation/2 of the descending order, which is index
			// 64 for 128 individuals.
			m_Median = m_SortedFitness[m_MaxPopulation/2];
		}


		/// <summary>
		/// Mutates the newly created individual.
		/// </summary>
		/// <param name="nChild">Index of individulal to be mutated.</param>
		protected virtual void Mutate(int nChild)
		{
			// The two checks are independent, so a child gets none, one or both mutations. The
			// random mask may be 0, leaving the byte unchanged.
			if(m_Random.NextDouble() < m_MutationRate)
			{
				int nIndex = m_Random.Next(m_ChromosomeSize);
				byte MutationMask = (byte)m_Random.Next(256);
				m_Population[nChild*m_ChromosomeSize+nIndex] ^= MutationMask;
			}
			if(m_Random.NextDouble() < m_MutationRate)
			{
				int nIndex = m_Random.Next(m_ChromosomeSize);
				// This one always flips exactly one bit.
				byte MutationMask = (byte)(1<<m_Random.Next(8));
				m_Population[nChild*m_ChromosomeSize+nIndex] ^= MutationMask;
			}

		}


		/// <summary>
		/// Performs the combination of inputs in order to create new child.
		/// </summary>
		/// <param name="nMom">First parent index.</param>
		/// <param name="nDad">Second parent index.</param>
		/// <param name="nJunior">Child index.</param>
		protected virtual void Progenate(int nMom, int nDad, int nJunior)
		{
			//crossover
			if(m_Random.NextDouble() < m_CrossoverRate)
			{
				// The crossover byte is drawn from 0 to ChromosomeSize-2, so the last byte is
				// never split.
				int nCrossIndex = m_Random.Next(m_ChromosomeSize-1);
				for(int nIndex = 0; nIndex < m_ChromosomeSize; ++nIndex)
				{
					if(nIndex == nCrossIndex)
					{
						int nCrossMask = m_Random.Next(8);
						// Bytes before the split come from Dad and bytes after it from Mom. In the
						// split byte the paired masks are complements: for k = 2, Dad gives the
						// low 3 bits (mask 7) and Mom the high 5 (mask 248); for k = 7 the whole
						// byte comes from Dad.
						m_Population[nJunior*m_ChromosomeSize+nIndex] = (byte)((m_Population[nMom*m_ChromosomeSize+nIndex]&m_XoverMasksRight[nCrossMask])|
							(m_Population[nDad*m_ChromosomeSize+nIndex]&m_XoverMasksLeft[nCrossMask]));
					}
					else if(nIndex < nCrossIndex)
					{
						m_Population[nJunior*m_ChromosomeSize+nIndex] = m_Population[nDad*m_ChromosomeSize+nIndex];
					}
					else
					{
						m_Population[nJunior*m_ChromosomeSize+nIndex] = m_Population[nMom*m_ChromosomeSize+nIndex];
					}
				}
			}
			else
			{
				//tournament
				if(m_Random.NextDouble() > m_TournamentRate)
				{
					// With probability 1-TournamentRate the fitter parent is copied and a tie goes
					// to Dad; otherwise the weaker parent is copied and a tie goes to Mom.
					if(m_Fitness[nMom] > m_Fitness[nDad])
					{
						for(int nIndex = 0; nIndex < m_ChromosomeSize; ++nIndex)
						{
							m_Population[nJunior*m_ChromosomeSize+nIndex] = m_Population[nMom*m_ChromosomeSize+nIndex];
						}
					}
					else
					{
						for(int nIndex = 0; nIndex < m_ChromosomeSize; ++nIndex)
						{
							m_Population[nJunior*m_ChromosomeSize+nIndex] = m_Population[nDad*m_ChromosomeSize+nIndex];
						}
					}
				}
				//copy
				else
				{
					if(m_Fitness[nMom] > m_Fitness[nDad])
					{
						for(int nIndex = 0; nIndex < m_ChromosomeSize; ++nIndex)
						{
							m_Population[nJunior*m_ChromosomeSize+nIndex] = m_Population[nDad*m_ChromosomeSize+nIndex];
						}
					}
					else
					{
						for(int nIndex = 0; nIndex < m_ChromosomeSize; ++nIndex)
						{
							m_Population[nJunior*m_ChromosomeSize+nIndex] = m_Population[nMom*m_ChromosomeSize+nIndex];
						}
					}
				}
			}

			//mutate
			Mutate(nJunior);
		}

		public int Compare(Object x, Object y)
		{
			// The order is reversed so Array.Sort ranks the highest fitness first; if a value is
			// NaN both tests fail and it compares equal.
			if((float)x < (float)y)
			{
				return +1;
			}
			else if((float)x > (float)y)
			{
				return -1;
			}
			return 0;
		}

        #region Methods to override to create an instance of GA

		/// <summary>
		/// Initializes the information used by the fitness function.
		/// </summary>
		public virtual void GenerateInitialData()
		{
		}

        
		/// <summary>
		/// Calculates the fitness function of from the individual.
		/// </summary>
		/// <param name="nIndividual">Individual's index.</param>
		/// <returns>Fitness function value.</returns>
		public virtual float FitnessFunction(int nIndividual)
		{
			return 0.0f;
		}

		/// <summary>
		/// Calculates the selection probability class based on the rank.
		/// </summary>
		/// <param name="nRank">Individual's absolute rank.</param>
		/// <param name="nMaxRank">Maximum rank - could be the same as the populatino size.</param>
		/// <param name="nMaxSelection">Maximum selection number.</param>
		/// <returns>Selection probability class.</returns>
		public virtual float SelectionFunction(int nRank, int nMaxRank, int nMaxSelection)
		{
			// The default ranges from 1/nMaxRank for rank 0 up to 1 for the last rank.
			return (float)(nRank+1)/nMaxRank;
		}

		#endregion
        #region Properties

		public int ChromosomeSize
		{
			get { return m_ChromosomeSize; }
			set { m_ChromosomeSize = value; }
		}

		public int MaxPopulation
		{
			get { return m_MaxPopulation; }
			set { m_MaxPopulation = value; }
		}


		public int ChildrenCount
		{
			get { return m_ChildrenCount; }
			set { m_ChildrenCount = value; }
		}

		public int SelectionTableSize
		{
			get { return m_SelectionTableSize; }
			set { m_SelectionTableSize = value; }
		}

		public float MutationRate
		{
			get { return m_MutationRate; }
			set { m_MutationRate = value; }
		}

		public float CrossoverRate
		{
			get { return m_CrossoverRate; }
			set { m_CrossoverRate = value; }
		}

		public float TournamentRate
		{
			get { return m_TournamentRate; }
			set { m_TournamentRate = value; }
		}
		
		public byte[] Population
		{
			get { return m_Population; }
			set { m_Population = value; }
		}

		public float[] Fitness
		{
			get { return m_Fitness; }
			set { m_Fitness = value; }
		}

		public float[] SortedFitness
		{
			get { return m_SortedFitness; }
			set { m_SortedFitness = value; }
		}

		public int[] SortedIndex
		{
			get { return m_SortedIndex; }
			set { m_SortedIndex = value; }
		}

		public int[] SelectionTable
		{
			get { return m_SelectionTable; }
			set { m_SelectionTable = value; }
		}


		public float Max
		{
			get { return m_Max; }
			set { m_Max = value; }
		}


		public float Median
		{
			get { return m_Median; }
			set { m_Median = value; }
		}		

		public float Mean
		{
			get { return m_Mean; }
			set { m_Mean = value; }
		}

		public int Generation
		{
			get { return m_Generation; }
		}
		#endregion

	}
}
