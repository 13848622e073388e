[Option]
ICBody = NX13P64A
Client = Quaneno
