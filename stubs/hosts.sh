# Points the programs' host names at this machine, where the stand-in (stubs/server.py) answers.
for h in update.example tb.updates.example ws.smartgslb.com tieba.baidu.com tb.himg.baidu.com; do
    grep -qw "$h" /etc/hosts || echo "127.0.0.1 $h" >> /etc/hosts
done
