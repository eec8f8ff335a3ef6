// Replaces the SDWebImage plug-in's SDWebImageOptions: how a picture load may use the caches.
using System;

[Flags]
public enum SDWebImageOptions
{
    None = 0,
    MemoryCache = 1,
    DiskCache = 2
}
