// Stand-in for the DreamKey licence library (DkBuild, global namespace). The library is present
// (loadDreamKey returns 1) and always refuses: no grant key, no trials, no time left, and the
// activation prompt is never answered. No key, date, file or setting makes it grant.
public class DkBuild
{
    public short loadDreamKey() { return 1; }
    public bool CheckDreamKey() { return false; }
    public short CheckTrialsLeft(short days) { return 0; }
    public short CheckTimeLeft(string unit, short amount) { return 0; }
    public short PromptDreamKey(string url) { return 0; }
    public void unloadDreamKey() { }
}
