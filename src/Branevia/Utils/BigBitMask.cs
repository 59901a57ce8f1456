/*
 * Growable bit set stored as a list of 32-bit ints, where bit n lives in entry n/32 at position
 * n%32. Reads past the end report false; writes append zero entries until the entry exists.
 */
using System;
using System.Collections.Generic;

namespace Branevia.Utils
{
	public class BigBitMask
	{
		private const int BitsPerEntry = 32;

		private List<int> m_bits;

		public BigBitMask()
		{
			m_bits = new List<int>();
		}

		public BigBitMask(int[] p_bits)
		{
			if (p_bits == null)
			{
				m_bits = new List<int>();
			}
			else
			{
				m_bits = new List<int>(p_bits);
			}
		}

		public bool IsSet(int p_bitPosition)
		{
			int entryIndex = p_bitPosition / BitsPerEntry;
			if (entryIndex >= m_bits.Count)
			{
				return false;
			}
			// Example: bit 37 is entry 1 with mask 1<<5 = 32. For bit 31 the mask is int.MinValue,
			// and the equality test still holds.
			int mask = 1 << (p_bitPosition % BitsPerEntry);
			return (m_bits[entryIndex] & mask) == mask;
		}

		public void Set(int p_bitPosition)
		{
			SetState(p_bitPosition, true);
		}

		public void Clear(int p_bitPosition)
		{
			SetState(p_bitPosition, false);
		}

		public void SetState(int p_bitPosition, bool p_state)
		{
			int entryIndex = p_bitPosition / BitsPerEntry;
			while (entryIndex >= m_bits.Count)
			{
				m_bits.Add(0);
			}

			int mask = 1 << (p_bitPosition % BitsPerEntry);
			if (p_state)
			{
				m_bits[entryIndex] |= mask;
			}
			else
			{
				m_bits[entryIndex] &= ~mask;
			}
		}

		public override string ToString()
		{
			string bits = string.Empty;
			// Prints the highest entry first; lower entries are zero-padded to 32 digits so bit
			// positions line up, while the top entry keeps no leading zeros.
			for (int i = m_bits.Count - 1; i >= 0; i--)
			{
				string entry = Convert.ToString(m_bits[i], 2);
				if (i < m_bits.Count - 1)
				{
					entry = entry.PadLeft(BitsPerEntry, '0');
				}
				bits += entry;
			}
			return string.Format("[BigBitMask: Bits={0}]", bits);
		}
	}
}
