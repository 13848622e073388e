[Option]
ICBody = NX11S21A
Client = Quaneno
