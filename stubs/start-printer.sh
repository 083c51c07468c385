# Stand-in for the check printer: starts CUPS when it is not running and adds its PDF printer
# (cups-pdf, queue PDF) as the default, so print preview and print have a device.
pgrep -x cupsd >/dev/null 2>&1 || cupsd
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_noopt.ppd 2>/dev/null
lpadmin -d PDF
