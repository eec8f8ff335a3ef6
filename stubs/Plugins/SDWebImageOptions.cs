// Replaces the SDWebImage plug-in's SDWebImageOptions: how a picture load may use the caches.
using System;

[Flags]
public enum SDWebImageOptions
{
    MemoryCache = 1,
    DiskCache = 2
}
