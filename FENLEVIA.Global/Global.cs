/*
 * Holds application-wide static state for a file-indexing session and validates a registration
 * code. Each property setter stores its value and, for most properties, immediately raises a
 * matching static event so subscribers can refresh. Setting RegistrationCode runs
 * EvaluateRegistrationCode, which splits the code into four dash-separated sections and checks
 * each against a digit-sum and letter rule, then reports the outcome through RegistrationChanged.
 * Every event invocation is wrapped in an empty catch, so raising an event with no subscribers, or
 * one whose handler throws, never stops the setter.
 */
using System;

namespace FENLEVIA.Global
{
	public class Global
	{
		#region Delegates
		public delegate void RegistrationChangedHandler(bool isRegistered);
		/// <summary>
		/// Receives the two integer ids parsed from the "first;second" text assigned to Duplicate.
		/// </summary>
		public delegate void DuplicateFoundHandler(int binFileId, int duplicateId);
		public delegate void UpperBoundChangedHandler();
		public delegate void ProgressValueChangedHandler();
		public delegate void IndexValueChangedHandler();
		#endregion

		#region Variables
		private static DateTime _sessionStarted = DateTime.MinValue;
		private static string _currentFolder = null;
		private static int _filesFound = 0;
		private static int _newFilesFound = 0;
		/// <summary>
		/// Starts at int.MinValue so the first assignment to MaxZLevel above that value is always
		/// stored.
		/// </summary>
		private static int _maxZLevel = int.MinValue;
		private static int _folderCount = 0;
		private static int _currentFolderCount = 0;
		private static string _duplicateFound = null;
		private static int _binFileId = 0;
		private static int _duplicateId = 0;
		private static string _thumbNailPath = null;
		private static string _consolePath = null;
		private static string _registrationCode = string.Empty;
		#endregion Private vars

		#region Properties
		/// <summary>
		/// Assigning a code re-runs EvaluateRegistrationCode, so RegistrationChanged fires on each
		/// non-empty assignment.
		/// </summary>
		public static string RegistrationCode
		{
			get
			{
				return _registrationCode;
			}
			set
			{
				_registrationCode = value;
				EvaluateRegistrationCode();
			}
		}
		public static string ConsolePath
		{
			get
			{
				return _consolePath;
			}
			set
			{
				_consolePath = value;
			}
		}
		public static string ThumbNailPath
		{
			get
			{
				return _thumbNailPath;
			}
			set
			{
				_thumbNailPath = value;
			}
		}
		/// <summary>
		/// Expects text such as "12;34", which raises DuplicateFound with 12 and 34; the getter
		/// returns the raw text unchanged.
		/// </summary>
		public static string Duplicate
		{
			get
			{
				return _duplicateFound;
			}
			set
			{
				_duplicateFound = value;
				string[] s = _duplicateFound.Split(new char[] { ';' });
				// With no ';' only one part exists and nothing is raised; parts after the second
				// are ignored, so "12;34;56" still reports 12 and 34.
				if (s.Length > 1)
				{
					// A non-numeric part makes int.Parse throw and the empty catch swallows it, so
					// no event is raised for that value.
					try
					{
						_binFileId = int.Parse(s[0]);
						_duplicateId = int.Parse(s[1]);
						_duplicateFound_Handler.Invoke(_binFileId, _duplicateId);
						// The ids are cleared after the handlers run, so the fields hold non-zero
						// values only while DuplicateFound is being handled.
						_binFileId = 0;
						_duplicateId = 0;
					}
					catch { }
				}
			}
		}
		public static int CurrentFolderCount
		{
			get
			{
				return _currentFolderCount;
			}
			set
			{
				// Zero and negative values are ignored, so this setter cannot reset the count;
				// ProgressChanged fires only when a positive value is stored.
				if (value > 0)
				{
					_currentFolderCount = value;
					try
					{
						_progressValueChanged_Handler.Invoke();
					}
					catch { }
				}

			}
		}
		public static int FolderCount
		{
			get
			{
				return _folderCount;
			}
			set
			{
				// Same positive-only rule as CurrentFolderCount, but this one raises
				// UpperBoundChanged.
				if (value > 0)
				{
					_folderCount = value;
					try
					{
						_upperBoundChanged_Handler.Invoke();
					}
					catch { }
				}
			}
		}
		public static int MaxZLevel
		{
			get
			{
				return _maxZLevel;
			}
			set
			{
				// Keeps a running maximum: smaller or equal values are dropped, so setting 3 then
				// 2 leaves 3.
				if (value > _maxZLevel)
				{
					_maxZLevel = value;
				}
			}
		}
		public static DateTime SessionStarted
		{
			get
			{
				return _sessionStarted;
			}
			set
			{
				// SessionStarted, CurrentFolder, FilesFound and NewFilesFound all raise
				// IndexValueChanged on every assignment, even when the value is unchanged.
				_sessionStarted = value;
				try
				{
					_indexValueChanged_Handler.Invoke();
				}
				catch { }
			}
		}
		public static string CurrentFolder
		{
			get
			{
				return _currentFolder;
			}
			set
			{
				_currentFolder = value;
				try
				{
					_indexValueChanged_Handler.Invoke();
				}
				catch { }
			}
		}
		public static int FilesFound
		{
			get
			{
				return _filesFound;
			}
			set
			{
				_filesFound = value;
				try
				{
					_indexValueChanged_Handler.Invoke();
				}
				catch { }
			}
		}
		public static int NewFilesFound
		{
			get
			{
				return _newFilesFound;
			}
			set
			{
				_newFilesFound = value;
				try
				{
					_indexValueChanged_Handler.Invoke();
				}
				catch { }
			}
		}
		#endregion

		#region Methods
		#region EvaluateRegistrationCode
		/// <summary>
		/// Returns true only if all four sections pass, and is public so callers can re-check the
		/// stored code without reassigning it.
		/// </summary>
		public static bool EvaluateRegistrationCode()
		{
			bool retVal = false;
			// An empty code returns false early without raising RegistrationChanged.
			if (_registrationCode == string.Empty) return retVal;
			
			// RemoveEmptyEntries collapses doubled dashes, so "A--B-C-D" still yields four
			// sections; any other count skips the checks and reports false.
			string[] sections = _registrationCode.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);

			if (sections.Length == 4)
			{
				for (int x = 0; x < sections.Length; x++)
				{
					// Section order maps to checkers out of name order: first section uses
					// SectionThree, second SectionOne, third SectionTwo, fourth SectionFour.
					switch (x)
					{
						case 0:
							retVal = FENLEVIA.Global.Global.SectionThree(sections[x]);
							break;
						case 1:
							retVal = FENLEVIA.Global.Global.SectionOne(sections[x]);
							break;
						case 2:
							retVal = FENLEVIA.Global.Global.SectionTwo(sections[x]);
							break;
						case 3:
							retVal = FENLEVIA.Global.Global.SectionFour(sections[x]);
							break;
						default:
							retVal = false;
							break;
					}
					// Stops at the first failing section, so later sections are not examined.
					if (!retVal) { break; }
				}
			}
			try
			{
				// Raised for every non-empty code, including ones with the wrong section count,
				// carrying the final result.
				_registrationChanged_Handler.Invoke(retVal);
			}
			catch { }
			return retVal;
		}
		/// <summary>
		/// Sums every digit character and keeps only the last non-digit character; passes when the
		/// sum is 5, 10, 15, 20 or 25 and that character is the uppercase letter at the same
		/// alphabet position.
		/// </summary>
		private static bool SectionOne(string section)
		{
			char[] letters = section.ToCharArray();
			bool outVar;
			int val = int.MinValue;
			int totVal = 0;
			string letter = "";
			// Example: "2A3E" gives sum 2+3=5 and last letter "E", which passes; "E" alone gives
			// sum 0, which is a multiple of 5 but falls to the default case and fails.
			for (int x = 0; x < letters.Length; x++)
			{
				outVar = int.TryParse(letters[x].ToString(), out val);
				if (outVar)
				{
					totVal += val;
				}
				else
				{
					letter = letters[x].ToString();
				}

			}
			outVar = false;
			try
			{
				// Zero and any sum that is not a multiple of 5 fail here or in the switch default,
				// as do multiples above 25.
				if (Math.IEEERemainder(totVal, 5) == 0)
				{
					switch (totVal)
					{
						case 5:
							// The letter comparison is case-sensitive, so "23e" fails.
							if (letter == "E")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						case 10:
							if (letter == "J")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						case 15:
							if (letter == "O")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						case 20:
							if (letter == "T")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						case 25:
							if (letter == "Y")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						default:
							outVar = false;
							break;
					}

				}
				else
				{
					outVar = false;
				}
			}
			catch
			{
				outVar = false;
			}
			return outVar;
		}
		/// <summary>
		/// Same digit-sum and last-letter scheme with multiples of 7: sum 7 needs "G", 14 needs
		/// "N", 21 needs "U"; a section with no letter keeps "" and always fails.
		/// </summary>
		private static bool SectionTwo(string section)
		{
			char[] letters = section.ToCharArray();
			bool outVar;
			int val = int.MinValue;
			int totVal = 0;
			string letter = "";
			for (int x = 0; x < letters.Length; x++)
			{
				outVar = int.TryParse(letters[x].ToString(), out val);
				if (outVar)
				{
					totVal += val;
				}
				else
				{
					letter = letters[x].ToString();
				}

			}
			outVar = false;
			try
			{
				if (Math.IEEERemainder(totVal, 7) == 0)
				{
					switch (totVal)
					{
						case 7:
							if (letter == "G")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						case 14:
							if (letter == "N")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						case 21:
							if (letter == "U")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						default:
							outVar = false;
							break;
					}

				}
				else
				{
					outVar = false;
				}
			}
			catch
			{
				outVar = false;
			}
			return outVar;
		}
		/// <summary>
		/// Same scheme with multiples of 3 from 3 to 24, each paired with the letter at that
		/// alphabet position, e.g. "45I" sums to 9 and passes.
		/// </summary>
		private static bool SectionThree(string section)
		{
			char[] letters = section.ToCharArray();
			bool outVar;
			int val = int.MinValue;
			int totVal = 0;
			string letter = "";
			for (int x = 0; x < letters.Length; x++)
			{
				outVar = int.TryParse(letters[x].ToString(), out val);
				if (outVar)
				{
					totVal += val;
				}
				else
				{
					letter = letters[x].ToString();
				}

			}
			outVar = false;
			try
			{
				if (Math.IEEERemainder(totVal, 3) == 0)
				{
					switch (totVal)
					{
						case 3:
							if (letter == "C")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						case 6:
							if (letter == "F")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						case 9:
							if (letter == "I")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						case 12:
							if (letter == "L")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						case 15:
							if (letter == "O")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						case 18:
							if (letter == "R")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						case 21:
							if (letter == "U")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						case 24:
							if (letter == "X")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						default:
							outVar = false;
							break;
					}

				}
				else
				{
					outVar = false;
				}
			}
			catch
			{
				outVar = false;
			}
			return outVar;
		}
		/// <summary>
		/// Same scheme with multiples of 4 from 4 to 24, e.g. "71H" sums to 8 and needs "H"; a sum
		/// of 28 or more fails through the default case.
		/// </summary>
		private static bool SectionFour(string section)
		{
			char[] letters = section.ToCharArray();
			bool outVar;
			int val = int.MinValue;
			int totVal = 0;
			string letter = "";
			for (int x = 0; x < letters.Length; x++)
			{
				outVar = int.TryParse(letters[x].ToString(), out val);
				if (outVar)
				{
					totVal += val;
				}
				else
				{
					letter = letters[x].ToString();
				}

			}
			outVar = false;
			try
			{
				if (Math.IEEERemainder(totVal, 4) == 0)
				{
					switch (totVal)
					{
						case 4:
							if (letter == "D")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						case 8:
							if (letter == "H")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						case 12:
							if (letter == "L")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						case 16:
							if (letter == "P")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						case 20:
							if (letter == "T")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						case 24:
							if (letter == "X")
							{
								outVar = true;
							}
							else
							{
								outVar = false;
							}
							break;
						default:
							outVar = false;
							break;
					}

				}
				else
				{
					outVar = false;
				}
			}
			catch
			{
				outVar = false;
			}
			return outVar;
		}
		#endregion EvaluateRegistrationCode
		#endregion Methods

		#region Events
		#region Indexing
		// index value changed
		private static IndexValueChangedHandler _indexValueChanged_Handler;
		/// <summary>
		/// Backed by _indexValueChanged_Handler, which the session, folder and file-count setters
		/// invoke directly.
		/// </summary>
		public static event Global.IndexValueChangedHandler IndexValueChanged
		{
			// Synchronized on a static accessor locks on the type, so concurrent subscribe and
			// unsubscribe calls do not lose handlers.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				_indexValueChanged_Handler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				_indexValueChanged_Handler -= value;
			}
		}
		// Progress value changed
		private static ProgressValueChangedHandler _progressValueChanged_Handler;
		/// <summary>
		/// Raised by CurrentFolderCount when a positive value is stored.
		/// </summary>
		public static event Global.ProgressValueChangedHandler ProgressChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				_progressValueChanged_Handler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				_progressValueChanged_Handler -= value;
			}
		}
		// Upper bound value changed
		private static UpperBoundChangedHandler _upperBoundChanged_Handler;
		/// <summary>
		/// Raised by FolderCount when a positive value is stored.
		/// </summary>
		public static event Global.UpperBoundChangedHandler UpperBoundChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				_upperBoundChanged_Handler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				_upperBoundChanged_Handler -= value;
			}
		}
		#endregion Indexing
		// DuplicateFound handler
		private static DuplicateFoundHandler _duplicateFound_Handler;
		/// <summary>
		/// Raised from the Duplicate setter with the two parsed ids.
		/// </summary>
		public static event Global.DuplicateFoundHandler DuplicateFound
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				_duplicateFound_Handler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				_duplicateFound_Handler -= value;
			}
		}
		// RegistrationChanged Handler
		private static RegistrationChangedHandler _registrationChanged_Handler;
		/// <summary>
		/// Raised by EvaluateRegistrationCode with the validation result.
		/// </summary>
		public static event Global.RegistrationChangedHandler RegistrationChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				_registrationChanged_Handler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				_registrationChanged_Handler -= value;
			}
		}
		#endregion
	}
}
