# Set-WmiNamespaceSecurity.ps1 <namespace> add|delete <account> [<permission>,<permission>,...]
# Gives an account an allow entry with the listed permissions on a WMI namespace (add), or
# removes the account's entries (delete), through __SystemSecurity Get/SetSecurityDescriptor.
# Example: Set-WmiNamespaceSecurity.ps1 Root/CIMV2 add SYSTEM Enable,MethodExecute,ProviderWrite
Param (
    [Parameter(Mandatory = $true, Position = 0)] [string] $namespace,
    [Parameter(Mandatory = $true, Position = 1)] [string] $operation,
    [Parameter(Mandatory = $true, Position = 2)] [string] $account,
    [Parameter(Position = 3)] [string[]] $permissions = @()
)

$rights = @{
    Enable = 0x1; MethodExecute = 0x2; FullWrite = 0x4; PartialWrite = 0x8; ProviderWrite = 0x10;
    RemoteAccess = 0x20; ReadSecurity = 0x20000; WriteSecurity = 0x40000
}

$sid = (New-Object System.Security.Principal.NTAccount($account)).Translate([System.Security.Principal.SecurityIdentifier]).Value

$security = Get-WmiObject -Namespace $namespace -Class __SystemSecurity
$sd = $security.GetSecurityDescriptor().Descriptor

# Keep every entry but the account's; add then appends one new entry for it.
[System.Management.ManagementBaseObject[]] $dacl = @()
foreach ($ace in $sd.DACL) {
    if ($ace.Trustee.SidString -ne $sid) { $dacl += $ace.psobject.ImmediateBaseObject }
}

if ($operation -eq "add") {
    $mask = 0
    # A comma list arrives as one string with -File and as an array with -Command.
    foreach ($p in ($permissions -split ",")) { $mask = $mask -bor $rights[$p.Trim()] }

    $trustee = ([wmiclass] "Win32_Trustee").CreateInstance()
    $trustee.SidString = $sid
    $ace = ([wmiclass] "Win32_Ace").CreateInstance()
    $ace.AccessMask = $mask
    $ace.AceFlags = 0
    $ace.AceType = 0
    $ace.Trustee = $trustee.psobject.ImmediateBaseObject
    $dacl += $ace.psobject.ImmediateBaseObject
}

$sd.DACL = $dacl
$result = $security.SetSecurityDescriptor($sd.psobject.ImmediateBaseObject)
if ($result.ReturnValue -ne 0) { throw "SetSecurityDescriptor on $namespace returned $($result.ReturnValue)" }
