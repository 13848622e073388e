[Option]
ICBody = NX13M55A
Client = Quaneno
