/*
 * Holds build identifiers as strings and the list of bundle patch entries, which starts empty.
 */
using System.Collections.Generic;

public class ClientPatchInfo
{
    public string git_commit_count;
    public string git_commit_abbrev;
    public List<AssetBundlePatchInfo> patch_list = new List<AssetBundlePatchInfo>();
}
