/*
 * Compares dotted version strings using System.Version, and text that does not parse makes the
 * string-based methods return false.
 */
using System;
using System.ComponentModel.Design;

namespace FMB.Core.Helpers.Extensions
{
    public static class VersionExtensions
    {
        public static bool IsEqual(this string sourceVersion, string targetVersion)
        {
            if (!Version.TryParse(sourceVersion, out Version? _sourceVersion))
                return false;

            if (!Version.TryParse(targetVersion, out Version? _targetVersion))
                return false;

            return _sourceVersion.Major == _targetVersion.Major && _sourceVersion.Minor == _targetVersion.Minor && _sourceVersion.Build == _targetVersion.Build;
        }

        public static bool IsLowerOrEqualThan(string currentVersion, string checkVersion, bool checkMajor = true, bool checkMinor = true, bool checkRevision = false, bool checkBuild = false)
        {
            if (!Version.TryParse(currentVersion, out Version _currentVersion))
                return false;

            if (!Version.TryParse(checkVersion, out Version _checkVersion))
                return false;

            return IsLowerOrEqualThan(_currentVersion, _checkVersion, checkMajor, checkMinor, checkRevision, checkBuild);
        }

        private static bool IsLowerOrEqualThan(this Version currentVersion, Version checkVersion, bool checkMajor = true, bool checkMinor = true, bool checkRevision = false, bool checkBuild = false)
        {
            // Any version at or below the check passes. A higher one fails only if a selected
            // component is higher, so with the defaults "1.2.5" against "1.2.3" still passes
            // because Build is not checked, while "2.0" against "1.5" fails on Major.
            if (currentVersion <= checkVersion)
                return true;

            if (checkMajor && currentVersion.Major > checkVersion.Major)
                return false;

            if (checkMinor && currentVersion.Minor > checkVersion.Minor)
                return false;

            if (checkRevision && currentVersion.Revision > checkVersion.Revision)
                return false;

            if (checkBuild && currentVersion.Build > checkVersion.Build)
                return false;

            return true;
        }
    }
}
