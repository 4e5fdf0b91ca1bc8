using FENLEVIA.BusinessObjects;

namespace FENLEVIA.Dialogs
{
  /// <summary>
  /// Writes a user preference the way Configurer does for FileType: the first row for the key is
  /// updated, else one is added.
  /// </summary>
  internal static class Preferences
  {
    internal static void Save( string key, string value )
    {
      UserPreferenceCollection upc = new UserPreferenceCollection();
      upc.GetUserPreferenceByKey( key );
      if( upc.Count > 0 )
      {
        upc[ 0 ].UserPreferenceValue = value;
        upc[ 0 ].UpdateUserPreference();
      }
      else
      {
        UserPreference up = new UserPreference();
        up.UserPreferenceKey = key;
        up.UserPreferenceValue = value;
        up.AddUserPreference();
      }
    }
  }
}
