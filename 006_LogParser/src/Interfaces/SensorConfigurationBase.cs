/*
 * Base for one sensor's configuration. Subclasses register flag options, numeric options and
 * readings in the private lists. The parse methods then fill those same objects from raw bytes,
 * and the ToString methods render them. Because parsing only updates items already registered,
 * registration must come first, and a count mismatch throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LogParser.Domain;

namespace LogParser.Interfaces
{
		public abstract class SensorConfigurationBase : ISensorConfiguration
		{
				/// <summary>
				/// Byte length of options.
				/// </summary>
				protected const int FLAG_BYTES_LENGTH = 2;
				/// <summary>
				/// Byte length of *each* numeric option (not total length).
				/// </summary>
				protected const int NUMERIC_OPTION_LENGTH = 2;

				/// <summary>
				/// Byte index of status within reading bytes.
				/// </summary>
				protected const int READING_STATUS_INDEX = 0;
				/// <summary>
				/// Byte length of status within reading bytes.
				/// </summary>
				protected const int READING_STATUS_LENGTH = 1;

				/// <summary>
				/// Byte index of reading data within reading bytes.
				/// </summary>
				protected const int READING_DATA_INDEX = 1;
				/// <summary>
				/// Byte length of reading data within reading bytes.
				/// </summary>
				protected const int READING_DATA_LENGTH = 2;


				/// <summary>
				/// These lists are exposed only through the array properties. Each array is a fresh
				/// shallow copy, so setting On or Value on its elements changes the stored objects.
				/// </summary>
				private readonly List<IFlagOption> _flagOptions = new List<IFlagOption>();
				private readonly List<INumericOption> _numericOptions = new List<INumericOption>();
				private readonly List<IReading> _readings = new List<IReading>();


				protected SensorConfigurationBase(
						int configurationIndex, 
						string sensorName, 
						IAlarmStatus alarmStatus, 
						bool status, bool eventLog, bool restricted,
						string concentrationUnits, string zeroUnits, string sensitivityUnits)
				{
						ReadingAlarmStatus = alarmStatus;
						ConfigurationIndex = configurationIndex;
						SensorName = sensorName;
						HasStatus = status;
						IsInEventLog = eventLog;
						IsRestricted = restricted;

						ConcentrationUnits = concentrationUnits;
						ZeroUnits = zeroUnits;
						SensitivityUnits = sensitivityUnits;
				}


				public int ConfigurationIndex { get; private set; }

				public string SensorName { get; private set; }

				public bool HasStatus { get; private set; }

				public bool IsInEventLog { get; private set; }

				public bool IsRestricted { get; private set; }

				public bool ReadingLatched { get; private set; }

				public int ReadingDecimals { get; set; }

				public IAlarmStatus ReadingAlarmStatus { get; set; }

				public string ConcentrationUnits { get; private set; }

				public string ZeroUnits { get; private set; }

				public string SensitivityUnits { get; private set; }


				public IFlagOption[] FlagOptions
				{
						get
						{
								return _flagOptions.ToArray();
						}
				}

				public INumericOption[] NumericOptions
				{
						get
						{
								return _numericOptions.ToArray();
						}
				}

				public IReading[] Readings
				{
						get
						{
								return _readings.ToArray();
						}
				}


				public abstract int OptionsLength { get; }

				public abstract int ReadingsLength { get; }

				public abstract ISensorConfiguration ParseOptions(byte[] data);

				public abstract ISensorConfiguration ParseReadings(byte[] data);


				/// <summary>
				/// Every flag option must be a FlagOption, because the loop casts to that type.
				/// Items are joined with ", " and the last separator is cut off: two shown items
				/// "A" and "B" give "A, B", and no shown items give an empty string.
				/// </summary>
				public string OptionsToString(bool showRestricted)
				{
						StringBuilder sb = new StringBuilder();
						foreach (FlagOption f in FlagOptions)
						{
								if (!f.Restricted || showRestricted)
								{
										sb.Append(f);
										sb.Append(", ");
								}
						}
						foreach (var n in NumericOptions)
						{
								if (!n.Restricted || showRestricted)
								{
										sb.Append(n);
										sb.Append(", ");
								}
						}
						if (sb.Length > 2)
						{
								return sb.ToString(0, sb.Length - 2);
						}
						return string.Empty;
				}

				/// <summary>
				/// A restricted sensor yields an empty string unless showRestricted is set.
				/// ReadingAlarmStatus must not be null here. For example, name "S", 1 decimal,
				/// status text "OK" and one reading rendered as "1.5" give "S status: 1 decimal,
				/// OK, current reading = 1.5".
				/// </summary>
				public string ReadingsToString(bool showRestricted)
				{
						if (IsRestricted && !showRestricted)
						{
								return string.Empty;
						}
						var sb = new StringBuilder();
						foreach (var reading in Readings)
						{
								sb.Append(reading.ToReadingString(ReadingDecimals));
								sb.Append(", ");
						}
						var status = ReadingLatched ? ReadingAlarmStatus.ToString() + " (latched)" : ReadingAlarmStatus.ToString();
						return string.Format("{0} status: {1} decimal, {2}, current reading = {3}", SensorName, ReadingDecimals, status, (sb.Length <= 2) ? string.Empty : sb.ToString(0, sb.Length - 2));
				}


				/// <summary>
				/// Replaces all flag options. SetNumericOptions also replaces, while
				/// AddNumericOptions appends and keeps duplicates.
				/// </summary>
				public void SetFlagOptions(IEnumerable<IFlagOption> flagOptions)
				{
						_flagOptions.Clear();
						_flagOptions.AddRange(flagOptions);
				}

				public void SetNumericOptions(IEnumerable<INumericOption> numericOptions)
				{
						_numericOptions.Clear();
						AddNumericOptions(numericOptions);
				}

				public void AddNumericOptions(IEnumerable<INumericOption> numericOptions)
				{
						_numericOptions.AddRange(numericOptions);
				}

				/// <summary>
				/// Uses configurationObject's OptionsLength. The first two bytes go to the flag
				/// options and the next OptionsLength minus two go to the numeric options. With
				/// OptionsLength 8, six bytes feed three numeric options, and data shorter than 8
				/// bytes makes BlockCopy throw.
				/// </summary>
				protected SensorConfigurationBase ParseOptions(SensorConfigurationBase configurationObject, byte[] data)
				{
						var flagBytes = new byte[FLAG_BYTES_LENGTH];
						Buffer.BlockCopy(data, 0, flagBytes, 0, FLAG_BYTES_LENGTH);
						configurationObject.ParseFlagOptions(flagBytes);

						var numericBytes = new byte[configurationObject.OptionsLength - FLAG_BYTES_LENGTH];
						Buffer.BlockCopy(data, FLAG_BYTES_LENGTH, numericBytes, 0, numericBytes.Length);
						configurationObject.ParseNumericOptions(numericBytes);

						return configurationObject;
				}

				protected void ParseFlagOptions(byte[] flagBytes)
				{
						if (flagBytes.Length != FLAG_BYTES_LENGTH)
						{
								throw new ArgumentException();
						}

						// BitArray numbers bits from the least significant bit of the first byte.
						// So BitIndex 0 to 7 reads flagBytes[0], 8 to 15 reads flagBytes[1], and
						// any higher index throws.
						var optionBits = new BitArray(flagBytes);

						foreach (var flagOption in FlagOptions)
						{
								flagOption.On = optionBits[flagOption.BitIndex];
						}
				}

				protected void ParseNumericOptions(byte[] optionBytes)
				{
						// Integer division lets one spare odd byte pass, so 7 bytes still match
						// three options. Each option reads the pair at Index * 2, so Index must be
						// below the option count; BitConverter uses the machine's byte order.
						if (optionBytes.Length / NUMERIC_OPTION_LENGTH != NumericOptions.Length)
						{
								throw new ArgumentException();
						}

						foreach (var numericOption in NumericOptions)
						{
								var pair = new byte[NUMERIC_OPTION_LENGTH];
								Buffer.BlockCopy(optionBytes, numericOption.Index * NUMERIC_OPTION_LENGTH, pair, 0, NUMERIC_OPTION_LENGTH);

								numericOption.Value = BitConverter.ToInt16(pair, 0);
						}
				}

				/// <summary>
				/// The length check and the alarm parser come from this instance, while the results
				/// go into configurationObject. The status byte holds the decimals in bits 0-1, the
				/// latch flag in bit 2 and the alarm code in bits 4-7, so 0x25 gives 1 decimal,
				/// latched, code 2.
				/// </summary>
				protected SensorConfigurationBase ParseReadings(SensorConfigurationBase configurationObject, byte[] data)
				{
						if (data.Length != ReadingsLength)
						{
								throw new ArgumentException();
						}

						var readingData = new byte[ReadingsLength - READING_STATUS_LENGTH];
						Buffer.BlockCopy(data, 1, readingData, 0, readingData.Length);

						configurationObject.ReadingDecimals = data[READING_STATUS_INDEX] & 0x3;
						// Decimals are stored before ParseSensorReadings runs, and that call
						// scales the readings with the same value.
						configurationObject.ParseSensorReadings(readingData, configurationObject.ReadingDecimals);

						configurationObject.ReadingLatched = (data[READING_STATUS_INDEX] & 0x4) != 0;
						configurationObject.ReadingAlarmStatus = ReadingAlarmStatus.Parse((byte)((data[READING_STATUS_INDEX] & 0xF0) >> 4));

						return configurationObject;
				}

				protected void ParseSensorReadings(byte[] readingBytes, int decimals)
				{
						if (readingBytes.Length / READING_DATA_LENGTH != Readings.Length)
						{
								throw new ArgumentException();
						}

						foreach (var reading in Readings)
						{
								var pair = new byte[2];
								Buffer.BlockCopy(readingBytes, reading.Index * 2, pair, 0, 2);

								// Each pair is a signed 16-bit value divided by ten once per
								// decimal. Raw 1234 with 2 decimals becomes 12.34, and raw 32767
								// becomes 327.67, which is why SensorReadingUtils checks the
								// scaled forms.
								double readingValue = BitConverter.ToInt16(pair, 0);

								if (decimals > 0)
								{
										for (int d = 0; d < decimals; d++)
										{
												readingValue /= 10;
										}
								}

								reading.Value = readingValue;
						}
				}

				/// <summary>
				/// Appends without clearing. Calling it twice registers every reading twice, and
				/// the count check in ParseSensorReadings then expects twice the bytes.
				/// </summary>
				protected void SetReadings(IEnumerable<IReading> readings)
				{
						_readings.AddRange(readings);
				}
		}
}
