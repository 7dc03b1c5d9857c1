/*
 * Computes a table-driven, least-significant-bit-first CRC-16 over a byte array, starting from
 * zero with no final XOR; an empty array yields 0.
 */
namespace FMB.Core.Communication;

public static class Crc16
{
	private const ushort polynomial = 0xA001;
	private static readonly ushort[] table = new ushort[256];

	static Crc16()
	{
		// Each entry is the CRC of one byte value shifted through all eight bits.
		for (ushort i = 0; i < table.Length; i++)
		{
			ushort value = 0;
			ushort temp = i;
			for (byte j = 0; j < 8; j++)
			{
				if (((value ^ temp) & 0x0001) != 0)
				{
					value = (ushort)((value >> 1) ^ polynomial);
				}
				else
				{
					value >>= 1;
				}

				temp >>= 1;
			}

			table[i] = value;
		}
	}

	public static ushort ComputeChecksum(byte[] bytes)
	{
		ushort crc = 0;
		for (int i = 0; i < bytes.Length; ++i)
		{
			// The low byte of the running CRC, XORed with the input byte, selects the table entry.
			byte index = (byte)(crc ^ bytes[i]);
			crc = (ushort)((crc >> 8) ^ table[index]);
		}

		return crc;
	}
}
