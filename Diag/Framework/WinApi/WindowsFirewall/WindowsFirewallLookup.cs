/*
 * Reads the Windows Firewall state through late-bound COM objects and copies it into plain
 * objects. Each Lookup passes a lambda to FirewallPolicy.Read, which runs it only when the
 * firewall policy registry key exists. Read turns any exception into null, so a missing key, a
 * failed COM call or a member the dynamic binder cannot find all give a null result. ProfileType
 * turns the NET_FW_PROFILE_TYPE2 bits of the second API into the NetFwProfileType values shared
 * with the first.
 */
namespace Alvovio.Diag.Framework.WinApi.WindowsFirewall
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Reads the Windows Firewall state of this machine once, through the COM API above (late
    /// bound), when the firewall policy is in the registry.
    /// </summary>
    static class FirewallPolicy
    {
        const string PolicyKey = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\SharedAccess\Parameters\FirewallPolicy";

        /// <summary>
        /// The read state; null when the policy key is not there (no Windows Firewall; Mono's
        /// registry on Linux has no such key) or the API fails.
        /// </summary>
        internal static T Read<T>(Func<T> read) where T : class
        {
            // The catch covers both the registry check and read(), so callers never see an
            // exception from either.
            try
            {
                // The key is opened only to test that it exists, and it is disposed before read()
                // runs.
                using (Win.RegKey key = Win.RegKey.Open(PolicyKey))
                {
                    if (key == null)
                    {
                        return null;
                    }
                }
                return read();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A NET_FW_PROFILE_TYPE2 value: one profile by its name, all three as All; a set of
        /// some profiles keeps its bits, so it equals no single profile.
        /// </summary>
        internal static NetFwProfileType ProfileType(int bits)
        {
            // Examples: 2 (Private) gives Standard, 7 (all three bits) gives All, and 1 (Domain)
            // gives Domain, whose value is 0.
            switch ((NetFwProfileType2)bits)
            {
                case NetFwProfileType2.Domain:
                    return NetFwProfileType.Domain;
                case NetFwProfileType2.Private:
                    return NetFwProfileType.Standard;
                case NetFwProfileType2.Public:
                    return NetFwProfileType.Public;
                case NetFwProfileType2.Domain | NetFwProfileType2.Private | NetFwProfileType2.Public:
                    return NetFwProfileType.All;
            }
            // Other bit sets pass through as numbers. For example, 3 (Domain|Private) becomes
            // (NetFwProfileType)3, which is no named member, and 0x7fffffff becomes All because
            // both enums use that value.
            return (NetFwProfileType)bits;
        }
    }

    /// <summary>
    /// The first firewall API (INetFwMgr): the local policy's current profile.
    /// </summary>
    public class WindowsFirewall1
    {
        Fw1Profile _CurrentProfile;

        public static WindowsFirewall1 Lookup(Db db)
        {
            return FirewallPolicy.Read(() =>
            {
                // Because everything here is dynamic, member names are resolved only at run time;
                // a member that cannot be resolved throws, and Read turns that into a null result.
                dynamic profile = ((dynamic)WindowsFirewallWithAdvancedSecurity.GetManager()).LocalPolicy.CurrentProfile;
                var apps = new List<Fw1AuthorizedApp>();
                // Each authorized application is copied into an Fw1AuthorizedApp. Scope goes
                // through int first, because a dynamic value cannot be cast straight to the enum.
                foreach (dynamic app in profile.AuthorizedApplications)
                {
                    apps.Add(new Fw1AuthorizedApp
                    {
                        Name = app.Name,
                        Enabled = app.Enabled,
                        ProcessImageFileName = app.ProcessImageFileName,
                        Scope = (NetFwScope)(int)app.Scope,
                    });
                }
                // The profile type is stored as the first API reports it, without going through
                // FirewallPolicy.ProfileType.
                return new WindowsFirewall1 { _CurrentProfile = new Fw1Profile((NetFwProfileType)(int)profile.Type, (bool)profile.FirewallEnabled, apps) };
            });
        }

        public Fw1Profile GetCurrentProfile()
        {
            return _CurrentProfile;
        }
    }

    public class Fw1Profile
    {
        readonly List<Fw1AuthorizedApp> _AuthorizedApplications;

        public NetFwProfileType Type { get; private set; }
        public bool FirewallEnabled { get; private set; }

        public Fw1Profile(NetFwProfileType type, bool firewallEnabled, List<Fw1AuthorizedApp> authorizedApplications)
        {
            Type = type;
            FirewallEnabled = firewallEnabled;
            _AuthorizedApplications = authorizedApplications;
        }

        public List<Fw1AuthorizedApp> GetAuthorizedApplications()
        {
            return _AuthorizedApplications;
        }
    }

    public class Fw1AuthorizedApp
    {
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public string ProcessImageFileName { get; set; }
        public NetFwScope Scope { get; set; }
    }

    /// <summary>
    /// The second firewall API (INetFwPolicy2): the current profiles and the rules.
    /// </summary>
    public class WindowsFirewall2
    {
        List<Fw2Profile> _CurrentProfiles;
        List<Fw2Rule> _Rules;

        public static WindowsFirewall2 Lookup(Db db)
        {
            return FirewallPolicy.Read(() =>
            {
                dynamic policy = WindowsFirewallWithAdvancedSecurity.GetInstance();
                // CurrentProfileTypes is a bit set; several profiles can be active at once.
                int current = policy.CurrentProfileTypes;
                var profiles = new List<Fw2Profile>();
                // One Fw2Profile is added for each bit that is set. For example, current = 5 gives
                // a Domain profile and a Public profile, in that order.
                foreach (NetFwProfileType2 bit in new[] { NetFwProfileType2.Domain, NetFwProfileType2.Private, NetFwProfileType2.Public })
                {
                    if ((current & (int)bit) != 0)
                    {
                        profiles.Add(new Fw2Profile { ProfileType = FirewallPolicy.ProfileType((int)bit) });
                    }
                }
                var rules = new List<Fw2Rule>();
                // rule.Profiles goes through ProfileType, so a rule for Private and Public (6)
                // keeps the value 6, which equals no single profile.
                foreach (dynamic rule in policy.Rules)
                {
                    rules.Add(new Fw2Rule
                    {
                        Name = rule.Name,
                        Profiles = FirewallPolicy.ProfileType((int)rule.Profiles),
                        Enabled = rule.Enabled,
                        ApplicationName = rule.ApplicationName,
                        RemoteAddresses = ((string)rule.RemoteAddresses).Split(','),
                    });
                }
                // These lists are built once, inside Read; the getters below return these same
                // lists, not copies.
                return new WindowsFirewall2 { _CurrentProfiles = profiles, _Rules = rules };
            });
        }

        public List<Fw2Profile> GetCurrentProfiles()
        {
            return _CurrentProfiles;
        }

        public IEnumerable<Fw2Rule> GetRules()
        {
            return _Rules;
        }
    }

    public class Fw2Profile
    {
        public NetFwProfileType ProfileType { get; set; }
    }

    public class Fw2Rule
    {
        public string Name { get; set; }
        public NetFwProfileType Profiles { get; set; }
        public bool Enabled { get; set; }
        public string ApplicationName { get; set; }
        public string[] RemoteAddresses { get; set; }
    }
}
